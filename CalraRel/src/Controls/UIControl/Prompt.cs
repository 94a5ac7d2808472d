/*
 * Wraps the Coding4Fun ToastPrompt so callers can show a brief titled message with one static
 * call.
 */
using Coding4Fun.Phone.Controls;

namespace CalraRel.Controls.UIControl
{
    /// <summary>
    /// 提示信息
    /// </summary>
    public class Prompt
    {
        /// <summary>
        /// 显示短暂的提示信息
        /// </summary>
        /// <param name="title">标题(应用名称)</param>
        /// <param name="message">提示内容</param>
        public static void ShowToastPrompt(string title, string message)
        {
            ToastPrompt toast = new ToastPrompt();
            toast.Title = title;
            toast.Message = message;
            toast.Show();
        }
    }
}
