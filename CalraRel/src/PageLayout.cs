/*
 * Static helpers that build read-only text controls, turn HTML into plain text in a TextBlock, and
 * size buttons laid out in rows with a fixed gap of 5.
 */
using System.Net;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace CalraRel
{
    /// <summary>
    /// 页面布局：创建常用的显示控件，计算按钮的尺寸
    /// </summary>
    public class PageLayout
    {
        /// <summary>
        /// 按钮之间的间距
        /// </summary>
        private const double ButtonMargin = 5;

        /// <summary>
        /// 创建只读的RichTextBox
        /// </summary>
        /// <param name="text">显示的文字</param>
        /// <returns></returns>
        public static RichTextBox GetNewRichTextBox(string text)
        {
            RichTextBox rich = new RichTextBox();
            rich.IsReadOnly = true;
            rich.TextWrapping = TextWrapping.Wrap;
            rich.Blocks.Add(GetParagraph(text));
            return rich;
        }

        /// <summary>
        /// 创建显示文字的段落
        /// </summary>
        /// <param name="text">段落文字</param>
        /// <returns></returns>
        public static Paragraph GetParagraph(string text)
        {
            Paragraph paragraph = new Paragraph();
            Run run = new Run();
            run.Text = text;
            paragraph.Inlines.Add(run);
            return paragraph;
        }

        /// <summary>
        /// 去掉html标签，返回显示其文字的TextBlock
        /// </summary>
        /// <param name="html">html内容</param>
        /// <param name="wrap">是否自动换行</param>
        /// <returns></returns>
        public static TextBlock ReplaceHtmlTag(string html, bool wrap)
        {
            string text = string.IsNullOrEmpty(html) ? string.Empty : html;
            // Line breaks become newlines before all other tags are stripped, otherwise they would
            // vanish; "<br>", "<br/>" and "<BR />" all match.
            text = Regex.Replace(text, @"<br\s*/?>", "\n", RegexOptions.IgnoreCase);
            text = Regex.Replace(text, "<[^>]*>", string.Empty);
            TextBlock textBlock = new TextBlock();
            // Entities are decoded after stripping, so "&lt;b&gt;" survives as the text "<b>";
            // "a<br/><i>x</i>&amp;" ends as "a", a newline, then "x&".
            textBlock.Text = WebUtility.HtmlDecode(text).Trim();
            textBlock.TextWrapping = wrap ? TextWrapping.Wrap : TextWrapping.NoWrap;
            return textBlock;
        }

        /// <summary>
        /// 一行放count个按钮时每个按钮的宽度
        /// </summary>
        /// <param name="width">容器宽度</param>
        /// <param name="count">每行按钮数</param>
        /// <returns></returns>
        public static double ReturnButtonWidth(double width, int count)
        {
            // The gaps sit before, between and after the buttons: width 480 and count 3 give (480
            // - 20) / 3 ≈ 153.3. A count of 0 divides by zero.
            return (width - ButtonMargin * (count + 1)) / count;
        }

        /// <summary>
        /// 放下count个按钮所需的高度(宽于480时每行5个，否则3个)
        /// </summary>
        /// <param name="count">按钮数</param>
        /// <param name="controlHeight">按钮高度</param>
        /// <param name="width">容器宽度</param>
        /// <returns></returns>
        public static double GetButtonBlockHeight(int count, double controlHeight, double width)
        {
            int perRow = width > 480 ? 5 : 3;
            // This rounds up: 7 buttons at width 480 (not over 480, so 3 per row) need 3 rows, and
            // 0 buttons give a height of 0.
            int rows = (count + perRow - 1) / perRow;
            return rows * (controlHeight + ButtonMargin);
        }
    }
}
