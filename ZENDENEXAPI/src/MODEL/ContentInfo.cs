/*
 * Plain holders for one content reply: status, paging, title and source fields, the original HTML,
 * redirect and page addresses, two action-item lists and the content items themselves. Every
 * collection is null and every flag false until a reader sets them.
 */
using System.Collections.ObjectModel;
using ZENDENEX.MODEL.Basic;

namespace ZENDENEX.MODEL
{
    /// <summary>
    /// 正文信息
    /// </summary>
    public class ContentInfo
    {
        public StatusInfo statusInfo { get; set; }

        public PageInfo pageInfo { get; set; }

        public string Title { get; set; }

        public bool CanRefresh { get; set; }

        public string CorpAddDate { get; set; }

        public string CorpSource { get; set; }

        public string CorpTitle { get; set; }

        public bool OptimizeMode { get; set; }

        public string OrgHtml { get; set; }

        public string RedirectURL { get; set; }

        public string URL { get; set; }

        /// <summary>
        /// Kept apart from actionItems; both are null until set.
        /// </summary>
        public Collection<ActionItem> CacheActionItems { get; set; }

        public Collection<ActionItem> actionItems { get; set; }

        public Collection<ContentItem> contentItems { get; set; }
    }

    /// <summary>
    /// 正文内容项. Type decides how HtmlShow.LoadWebContent shows it.
    /// </summary>
    public class ContentItem
    {
        public string Txt { get; set; }

        /// <summary>
        /// An int, so an item without a type reads as 0.
        /// </summary>
        public int Type { get; set; }

        public string URL { get; set; }

        public string IMGURL { get; set; }

        public bool IsDiv { get; set; }

        public string ForeColor { get; set; }

        public string BGColor { get; set; }

        public bool Strong { get; set; }

        public string NAVID { get; set; }
    }
}
