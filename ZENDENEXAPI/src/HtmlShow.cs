/*
 * Builds a complete HTML page as a string from a ContentInfo, for display in a browser control.
 * The header shows the corporate title block when one is present and the plain title otherwise.
 * Each content item is then rendered by its Type code into text, an image or a link. Links use
 * custom about: addresses whose prefix (nav, action, link, image, linkorimg, down) marks the kind
 * of item. Every image is requested through an ImageShow.ashx address that carries the original
 * image address, URL-encoded, as its u parameter.
 */
using System.Net;
using System.Text;
using ZENDENEX.FUNC;
using ZENDENEX.MODEL;

namespace ZENDENEX.API
{
    /// <summary>
    /// WebBrowser加载类
    /// </summary>
    public class HtmlShow
    {
        /// <summary>
        /// The class holds no state, and LoadWebContent is static, so it can be called without an
        /// instance.
        /// </summary>
        public HtmlShow() { }
        /// <summary>
        /// 加载HTML内容
        /// </summary>
        /// <param name="contentInfo">获取内容信息集合</param>
        /// <param name="showImg">如果为假不显示图片</param>
        /// <param name="fontSize">字体大小</param>
        public static string LoadWebContent(ContentInfo contentInfo, bool showImg, int fontSize)
        {
            // Base address placed in front of every image request built below.
            string ApplicationAPIName = "http://api.content.example";
            var tmp = new StringBuilder();
            tmp.Append("<html><head>");
            tmp.Append("<meta http-equiv=\"Content-Type\" content=\"text/html; charset=utf-8\"/>");
            tmp.Append("<meta name=\"viewport\" content=\"user-scalable=no,width=device-width\">");
            tmp.Append("<style type=\"text/css\">");
            tmp.Append("img{border:none;text-align:center;}");
            // A fontSize of 0 or less leaves the body font at the browser default. A positive
            // value is written as a bare number, so 14 gives body{font-size:14}.
            if (fontSize > 0)
            {
                tmp.Append("body{font-size:" + fontSize + "}");
            }
            tmp.Append("</style>");
            tmp.Append("</head><body>");
            // A non-empty CorpTitle switches the header to a centred blue title with optional date
            // and source lines. The plain Title is shown only when CorpTitle is empty.
            if (contentInfo.CorpTitle != string.Empty)
            {
                tmp.Append("<center style=\"color:blue;text-align:center\">" + contentInfo.CorpTitle.Unicode2HTML() + "</center>");
                if (contentInfo.CorpAddDate != string.Empty)
                {
                    tmp.Append("<center><br/>" + ("日期：" + contentInfo.CorpAddDate).Unicode2HTML() + "</center>");
                }
                if (contentInfo.CorpSource != string.Empty)
                {
                    tmp.Append("<center><br/>" + ("来源：" + contentInfo.CorpSource).Unicode2HTML() + "</center>");
                }
            }
            else
            {
                tmp.Append("<strong>" + contentInfo.Title.Unicode2HTML() + "</strong>");
            }
            tmp.Append("<hr/>");
            // Items are rendered in list order and null entries are skipped. Every non-null item
            // is followed by <br/>, and a Type the switch does not handle adds only that break.
            if (contentInfo.contentItems != null && contentInfo.contentItems.Count > 0)
            {
                foreach (var item in contentInfo.contentItems)
                {
                    if (item != null)
                    {
                        switch (item.Type)
                        {
                            // Type -1 is a navigation link: NAVID goes into an about:nav: address,
                            // and the text becomes the label, with &#10; sequences turned into <br
                            // />.
                            case -1:
                                tmp.Append("<a href=\"about:nav:" + HtmlAttribute(item.NAVID) + "\">" + item.Txt.Unicode2HTML().Replace("&#10;", "<br />") + "</a>\t");
                                break;
                            case -2:
                                tmp.Append("<hr/>");
                                break;
                            // Type -3 uses the fullest form its data allows. With a URL it becomes
                            // an about:action: link around the image or the text. Without a URL
                            // but with an image it is a bare image, and otherwise it is plain
                            // text.
                            case -3:
                                if (!string.IsNullOrEmpty(item.URL))
                                {
                                    tmp.Append("<a href=\"about:action:" + HtmlAttribute(item.URL) + "\">");
                                    if (!string.IsNullOrEmpty(item.IMGURL))
                                    {
                                        tmp.Append("<img src=\"" + ApplicationAPIName + "/utility/ImageShow.ashx?u=" + HttpUtility.UrlEncode(item.IMGURL) + "\" alt=\"" + item.Txt.Unicode2HTML() + "\" />");
                                    }
                                    else
                                    {
                                        tmp.Append(item.Txt.Unicode2HTML().Replace("&#10;", "<br />"));
                                    }
                                    tmp.Append("</a>");
                                }
                                else if (!string.IsNullOrEmpty(item.IMGURL))
                                {
                                    tmp.Append("<img src=\"" + ApplicationAPIName + "/utility/ImageShow.ashx?u=" + HttpUtility.UrlEncode(item.IMGURL) + "\" alt=\"" + item.Txt.Unicode2HTML() + "\" />");
                                    tmp.Append("<br/>");
                                }
                                else
                                {
                                    tmp.Append(item.Txt.Unicode2HTML().Replace("&#10;", "<br />"));
                                }
                                break;
                            // Type 0 is plain text. Types 1 and 4 both link to about:link:, but
                            // type 4 shows a fixed label instead of the item's text.
                            case 0:
                                tmp.Append(item.Txt.Unicode2HTML().Replace("&#10;", "<br />"));
                                break;
                            case 1:
                                tmp.Append("<a href=\"about:link:" + HtmlAttribute(item.URL) + "\">" + item.Txt.Unicode2HTML().Replace("&#10;", "<br />") + "</a>");
                                break;
                            // When showImg is false, types 2 and 3 replace the image with a
                            // bracketed text label but keep the same about: link.
                            case 2:
                                if (showImg)
                                {
                                    tmp.Append("<a href=\"about:image:" + HtmlAttribute(item.IMGURL) + "\">");
                                    tmp.Append("<img src=\"" + ApplicationAPIName + "/utility/ImageShow.ashx?u=" + HttpUtility.UrlEncode(item.IMGURL) + "\" alt=\"" + item.Txt.Unicode2HTML() + "\" />");
                                    tmp.Append("</a><br/>");
                                }
                                else
                                {
                                    tmp.Append("<a href=\"about:image:" + HtmlAttribute(item.IMGURL) + "\">【" + "图片".Unicode2HTML() + "】</a>");
                                }
                                break;
                            case 3:
                                if (showImg)
                                {
                                    // The linkorimg address joins two values with ':', URL first
                                    // and IMGURL second. For example, URL "a" and IMGURL "b" give
                                    // about:linkorimg:a:b.
                                    tmp.Append("<a href=\"about:linkorimg:" + HtmlAttribute(item.URL) + ":" + HtmlAttribute(item.IMGURL) + "\">");
                                    tmp.Append("<img src=\"" + ApplicationAPIName + "/utility/ImageShow.ashx?u=" + HttpUtility.UrlEncode(item.IMGURL) + "\" alt=\"" + item.Txt.Unicode2HTML() + "\" />");
                                    tmp.Append("</a><br/>");
                                }
                                else
                                {
                                    tmp.Append("<a href=\"about:linkorimg:" + HtmlAttribute(item.URL) + ":" + HtmlAttribute(item.IMGURL) + "\">【" + "图片".Unicode2HTML() + "】" + item.Txt.Unicode2HTML() + "</a>");
                                }
                                break;
                            case 4:
                                tmp.Append("<a href=\"about:link:" + HtmlAttribute(item.URL) + "\">【" + "内嵌页".Unicode2HTML() + "】</a>\t");
                                break;
                            // Types 5, 6 and 7 all produce about:down: links and differ only in
                            // their fixed label text.
                            case 5:
                                tmp.Append("<a href=\"about:down:" + HtmlAttribute(item.URL) + "\">" + "音乐文件".Unicode2HTML() + "</a>\t");
                                break;
                            case 6:
                                tmp.Append("<a href=\"about:down:" + HtmlAttribute(item.URL) + "\">" + "视频文件".Unicode2HTML() + "</a>\t");
                                break;
                            case 7:
                                tmp.Append("<a href=\"about:down:" + HtmlAttribute(item.URL) + "\">" + "文件下载".Unicode2HTML() + "</a>\t");
                                break;
                        }
                        tmp.Append("<br/>");
                    }
                }
            }
            else
            {
                // Reached when the item list is null or empty. A failed status shows its
                // ReturnCode, and a successful status shows the empty-content message.
                tmp.Append("<hr />");
                if (!contentInfo.statusInfo.Status)
                {
                    tmp.Append(("网页读取错误，错误信息：" + contentInfo.statusInfo.ReturnCode).Unicode2HTML());
                }
                else if (contentInfo.contentItems == null || contentInfo.contentItems.Count == 0)
                {
                    tmp.Append("网页内容为空，可能是对方网站故障".Unicode2HTML());
                }
            }
            tmp.Append("</body></html>");

            return tmp.ToString();
        }

        /// <summary>
        /// Replaces &amp; first so the entities added afterwards are not escaped again, then quotes
        /// and angle brackets, so the value fits inside a double-quoted href. Null or empty input
        /// gives an empty string, so such a link ends in a bare prefix like about:link:.
        /// </summary>
        private static string HtmlAttribute(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return string.Empty;
            }
            return value.Replace("&", "&amp;").Replace("\"", "&quot;").Replace("'", "&#39;").Replace("<", "&lt;").Replace(">", "&gt;");
        }
    }
}
