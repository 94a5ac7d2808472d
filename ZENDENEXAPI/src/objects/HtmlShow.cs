/*
 * Turns one ContentInfo into a complete HTML page and returns it as a string. The page has a small
 * head with a viewport and an optional body font size, then a heading from the corp title fields
 * or the plain title, then a rule. After that comes each content item, rendered by its Type code,
 * or a status message when there are no items. Links use about: addresses whose second part names
 * the kind of item, so a link's purpose can be read from its href prefix. Text goes through
 * StringFun.Unicode2HTML and attribute values go through Attr.
 */
using System;
using System.Net;
using System.Text;

using ZENDENEX.MODEL;
using ZENDENEX.FUNC;
using ZENDENEX.MODEL.Basic;

namespace ZENDENEX.API.objects
{
    public class HtmlShow
    {
        #region ====读取网页内容====
        /// <summary>
        /// Empty constructor; the page is built by the static members, so no instance state is
        /// involved.
        /// </summary>
        public HtmlShow()
        { 
        
        }

        /// <summary>
        /// HTML-encodes a value placed inside a double-quoted attribute, e.g. a&amp;b becomes
        /// a&amp;amp;b; null or empty input is returned unchanged, so a null URL puts nothing
        /// between the quotes.
        /// </summary>
        private static string Attr(string value)
        {
            return string.IsNullOrEmpty(value) ? value : HttpUtility.HtmlEncode(value);
        }

        /// <summary>
        /// 读取网页内容
        /// </summary>
        /// <returns></returns>
        public static string LoadWebContent(ContentInfo contentInfo, bool showImg, int fontSize)
        {
            // Base of the image proxy address used by item types -3, 2 and 3; types -4, -5 and 8
            // put their IMGURL straight into the src instead.
            string apiServer = "http://api.example";
            StringBuilder htmlstr = new StringBuilder();
            htmlstr.Append("<html><head>");
            htmlstr.Append("<meta http-equiv=\"Content-Type\" content=\"text/html; charset=utf-8\"/>");
            htmlstr.Append("<meta name=\"viewport\" content=\"user-scalable=no,width=device-width\">");
            htmlstr.Append("<style type=\"text/css\">");
            htmlstr.Append("img{border:none;text-align:center;}");
            // Zero or a negative size keeps the browser default; the value is written as a bare
            // number, e.g. 16 gives body{font-size:16}.
            if (fontSize > 0)
            {
                htmlstr.Append("body{font-size:" + fontSize + "}");
            }
            htmlstr.Append("</style>");
            htmlstr.Append("</head><body>");

            // Only a CorpTitle that is exactly empty falls back to the bold plain Title; the date
            // and source lines appear only under a corp title, and each only when its own field is
            // non-empty.
            if (contentInfo.CorpTitle != string.Empty)
            {
                htmlstr.Append("<center style=\"color:blue;text-align:center\">" + StringFun.Unicode2HTML(contentInfo.CorpTitle) + "</center>");
                if (contentInfo.CorpAddDate != string.Empty)
                {
                    htmlstr.Append("<center><br/>" + StringFun.Unicode2HTML("日期：" + contentInfo.CorpAddDate) + "</center>");
                }
                if (contentInfo.CorpSource != string.Empty)
                {
                    htmlstr.Append("<center><br/>" + StringFun.Unicode2HTML("来源：" + contentInfo.CorpSource) + "</center>");
                }
            }
            else
            {
                htmlstr.Append("<strong>" + StringFun.Unicode2HTML(contentInfo.Title) + "</strong>");
            }
            
            htmlstr.Append("<hr/>");
            // Items are emitted in list order; a null entry is skipped with no output, while every
            // other entry, even one whose Type matches no case, is followed by a <br/>.
            if (contentInfo.contentItems != null && contentInfo.contentItems.Count > 0)
            {
                foreach (ContentItem contentItem in contentInfo.contentItems)
                {
                    if (contentItem != null)
                    {
                        switch (contentItem.Type)
                        {
                            // NAVID is inserted without encoding. Text newlines, which
                            // Unicode2HTML outputs as "&#10;", become visible line breaks.
                            case -1: //导航字符串
                                htmlstr.Append("<a href=\"about:nav:" + contentItem.NAVID + "\">" + StringFun.Unicode2HTML(contentItem.Txt).Replace("&#10;", "<br />") + "</a>\t");
                                break;
                            case -2: //分割线
                                htmlstr.Append("<hr/>");
                                break;
                            case -3: //原文字样式
                                // Three shapes: with a URL the item becomes an about:action link
                                // around either the proxied image or the text; without a URL but
                                // with an image it is a bare proxied image plus an extra <br/>;
                                // otherwise it is just the text.
                                if (!string.IsNullOrEmpty(contentItem.URL))
                                {
                                    htmlstr.Append("<a href=\"about:action:" + Attr(contentItem.URL) + "\">");
                                    if (!string.IsNullOrEmpty(contentItem.IMGURL))
                                    {
                                        // Images from the content pass through the API's image
                                        // proxy, with the original address URL-encoded as the "u"
                                        // query value.
                                        htmlstr.Append("<img src=\"" + apiServer + "/utility/ImageShow.ashx?u=" + HttpUtility.UrlEncode(contentItem.IMGURL) + "\" alt=\"" + StringFun.Unicode2HTML(contentItem.Txt) + "\" />");
                                    }
                                    else
                                    {
                                        htmlstr.Append(StringFun.Unicode2HTML(contentItem.Txt).Replace("&#10;", "<br />"));
                                    }
                                    htmlstr.Append("</a>");
                                }
                                else if (!string.IsNullOrEmpty(contentItem.IMGURL))
                                {
                                    htmlstr.Append("<img src=\"" + apiServer + "/utility/ImageShow.ashx?u=" + HttpUtility.UrlEncode(contentItem.IMGURL) + "\" alt=\"" + StringFun.Unicode2HTML(contentItem.Txt) + "\" />");
                                    htmlstr.Append("<br/>");
                                }
                                else
                                {
                                    htmlstr.Append(StringFun.Unicode2HTML(contentItem.Txt).Replace("&#10;", "<br />"));
                                }
                                break;
                            // Recommendation title items (-4) and body items (-5, below) differ
                            // only in the verb, actionitems versus actionitem; their image src is
                            // the encoded IMGURL itself, not the proxy, and their text gets no <br
                            // /> line breaks.
                            case -4: //推荐文章标题样式
                                htmlstr.Append("<a href=\"about:actionitems:" + Attr(contentItem.URL) + "\">");
                                if (!string.IsNullOrEmpty(contentItem.IMGURL))
                                {
                                    htmlstr.Append("<img src=\"" + Attr(contentItem.IMGURL) + "\" alt=\"" + StringFun.Unicode2HTML(contentItem.Txt) + "\"/>");
                                }
                                else
                                {
                                    htmlstr.Append(StringFun.Unicode2HTML(contentItem.Txt));
                                }
                                htmlstr.Append("</a>\t");
                                break;
                            case -5: //推荐文章内容样式
                                htmlstr.Append("<a href=\"about:actionitem:" + Attr(contentItem.URL) + "\">");
                                if (!string.IsNullOrEmpty(contentItem.IMGURL))
                                {
                                    htmlstr.Append("<img src=\"" + Attr(contentItem.IMGURL) + "\" alt=\"" + StringFun.Unicode2HTML(contentItem.Txt) + "\"/>");
                                }
                                else
                                {
                                    htmlstr.Append(StringFun.Unicode2HTML(contentItem.Txt));
                                }
                                htmlstr.Append("</a>\t");
                                break;
                            case 0: //纯文本
                                htmlstr.Append(StringFun.Unicode2HTML(contentItem.Txt).Replace("&#10;", "<br />"));
                                break;
                            case 1://文字链接
                                htmlstr.Append("<a href=\"about:link:" + Attr(contentItem.URL) + "\">" + StringFun.Unicode2HTML(contentItem.Txt).Replace("&#10;", "<br />") + "</a>");
                                break;
                            case 2://图片
                                // showImg chooses between an inline proxied image and a bracketed
                                // text placeholder; both link to about:image with the unproxied
                                // IMGURL.
                                if (showImg)
                                {
                                    htmlstr.Append("<a href=\"about:image:" + Attr(contentItem.IMGURL) + "\">");
                                    htmlstr.Append("<img src=\"" + apiServer + "/utility/ImageShow.ashx?u=" + HttpUtility.UrlEncode(contentItem.IMGURL) + "\" alt=\"" + StringFun.Unicode2HTML(contentItem.Txt) + "\" />");
                                    htmlstr.Append("</a><br/>");
                                }
                                else
                                {
                                    htmlstr.Append("<a href=\"about:image:" + Attr(contentItem.IMGURL) + "\">【" + StringFun.Unicode2HTML("图片") + "】</a>");
                                }
                                break;
                            case 3://文字链接与图片
                                if (showImg)
                                {
                                    htmlstr.Append("<a href=\"about:linkorimg:" + Attr(contentItem.URL) + ":" + Attr(contentItem.IMGURL) + "\">");
                                    htmlstr.Append("<img src=\"" + apiServer + "/utility/ImageShow.ashx?u=" + HttpUtility.UrlEncode(contentItem.IMGURL) + "\" alt=\"" + StringFun.Unicode2HTML(contentItem.Txt) + "\" />");
                                    htmlstr.Append("</a><br/>");
                                }
                                else
                                {
                                    htmlstr.Append("<a href=\"about:linkorimg:" + Attr(contentItem.URL) + ":" + Attr(contentItem.IMGURL) + "\">【" + StringFun.Unicode2HTML("图片") + "】" + StringFun.Unicode2HTML(contentItem.Txt) + "</a>");
                                }
                                break;
                            // An embedded page is shown only as a bracketed placeholder link,
                            // using the same about:link verb as type 1.
                            case 4: //嵌入网页
                                htmlstr.Append("<a href=\"about:link:" + Attr(contentItem.URL) + "\">【" + StringFun.Unicode2HTML("内嵌页") + "】</a>\t");
                                break;
                            // Music, video and file items (types 5 to 7) all use the about:down
                            // verb and differ only in their fixed label; the item's own text is
                            // not shown.
                            case 5://音乐文件
                                htmlstr.Append("<a href=\"about:down:" + Attr(contentItem.URL) + "\">" + StringFun.Unicode2HTML("音乐文件") + "</a>\t");
                                break;
                            case 6://视频文件
                                htmlstr.Append("<a href=\"about:down:" + Attr(contentItem.URL) + "\">" + StringFun.Unicode2HTML("视频文件") + "</a>\t");
                                break;
                            case 7://文件下载
                                htmlstr.Append("<a href=\"about:down:" + Attr(contentItem.URL) + "\">" + StringFun.Unicode2HTML("文件下载") + "</a>\t");
                                break;
                            // Type 8 is the only kind linking to the URL directly, with no about:
                            // prefix; an empty URL outputs nothing but the trailing <br/>.
                            case 8://URL链接
                                if (!string.IsNullOrEmpty(contentItem.URL))
                                {
                                    htmlstr.Append("<a href=\"" + Attr(contentItem.URL) + "\">");
                                    if (!string.IsNullOrEmpty(contentItem.IMGURL))
                                    {
                                        htmlstr.Append("<img src=\"" + Attr(contentItem.IMGURL) + "\" alt=\"" + StringFun.Unicode2HTML(contentItem.Txt) + "\"/>");
                                    }
                                    else
                                    {
                                        htmlstr.Append(StringFun.Unicode2HTML(contentItem.Txt));
                                    }
                                    htmlstr.Append("</a>\t");
                                }
                                break;
                        }
                        htmlstr.Append("<br/>");
                    }
                }
            }
            else
            {
                // Reached when the item list is null or empty, so statusInfo must be non-null
                // here. A failed status shows the error text with its ReturnCode, and any other
                // status shows the empty-content notice.
                htmlstr.Append("<hr />");

                if (contentInfo.statusInfo.Status == false)
                    htmlstr.Append(StringFun.Unicode2HTML("网页读取错误，错误信息：" + contentInfo.statusInfo.ReturnCode));
                else if (contentInfo.contentItems == null || contentInfo.contentItems.Count == 0)
                    htmlstr.Append(StringFun.Unicode2HTML("网页内容为空，可能是对方网站故障"));
            }
            htmlstr.Append("</body></html>");
            return htmlstr.ToString();
        }
        #endregion
    }
}
