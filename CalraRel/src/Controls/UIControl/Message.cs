/*
 * Maps an integer code to a Chinese string shown to the user. Negative codes give loading prompts
 * for a home page, list, form, web page or channel list. Codes 0 to 4 give network, data or login
 * error messages. The method is static and keeps no state.
 */
namespace CalraRel.Controls.UIControl
{
    /// <summary>
    /// 消息处理
    /// </summary>
    public class Message
    {
        /// <summary>
        /// 返回错误信息(网络错误)
        /// </summary>
        /// <param name="type">
        /// 0：您的手机网络不可用，请检查您的手机网络！
        /// 1：请点击”OK“按钮重新尝试！
        /// 2：数据解析失败，请点击”OK“按钮重新尝试！
        /// 3：服务器没有返回任何数据，请检查您手机的网络是否正常，然后点击”OK“按钮重新尝试！
        /// 4：登录或注册失败，请检查您的手机网络是否可用！
        /// 数据加载的提示信息
        /// -1：正在加载首页 . . .
        /// -2：正在重新加载首页 . . .
        /// -3：正在加载列表 . . .
        /// -4：正在重新加载列表 . . .
        /// -5：正在加载表单 . . .
        /// -6：正在重新加载表单 . . .
        /// -7：正在打开网页 . . .
        /// -8：正在重新打开网页 . . .
        /// -9：正在加载全部频道 . . .
        /// </param>
        /// <returns></returns>
        public static string ReturnErrorInfo(int type)
        {
            // Any code outside -9 to 4, such as 5 or -10, returns string.Empty, so a caller that
            // displays the result shows a blank message.
            switch (type)
            {
                case -1:
                    return "正在加载首页 . . . ";
                case -2:
                    return "正在重新加载首页 . . . ";
                case -3:
                    return "正在加载列表 . . . ";
                case -4:
                    return "正在重新加载列表 . . . ";
                case -5:
                    return "正在加载表单 . . . ";
                case -6:
                    return "正在重新加载表单 . . . ";
                case -7:
                    return "正在打开网页 . . . ";
                case -8:
                    return "正在重新打开网页 . . . ";
                case -9:
                    return "正在加载全部频道 . . . ";
                // Code 0 is what ZIDShow.LoadItem shows when NetConnection reports no connection.
                case 0:
                    return "您的手机网络不可用，请检查您的手机网络！";
                case 1:
                    return "，请点击”OK“按钮重新尝试！";
                case 2:
                    return "由于服务器返回数据格式错误或应用接收数据丢失导致数据解析失败，请点击”OK“按钮重新尝试！";
                case 3:
                    return "服务器没有返回任何数据，请检查您手机的网络是否正常，然后点击”OK“按钮重新尝试！";
                case 4:
                    return "登录或注册失败，请检查您的手机网络是否可用！";
                default:
                    return string.Empty;
            }
        }
    }
}
