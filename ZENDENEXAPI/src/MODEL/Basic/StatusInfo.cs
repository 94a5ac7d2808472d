/*
 * Plain holders for the status part of a reply, for paging data and for one choice option; none of
 * them checks its values.
 */
using System.Collections.ObjectModel;

namespace ZENDENEX.MODEL.Basic
{
    /// <summary>
    /// 状态信息
    /// </summary>
    public class StatusInfo
    {
        public string ErrorDetailCode { get; set; }

        public string ReturnCode { get; set; }

        /// <summary>
        /// A StatusInfo built without setting this reports false.
        /// </summary>
        public bool Status { get; set; }

        public string Version { get; set; }

        public bool NoRetry { get; set; }

        public bool IsStartUp { get; set; }

        /// <summary>
        /// Null unless the reader fills it, so callers must check before iterating.
        /// </summary>
        public Collection<ActionItem> SuggestActionItems { get; set; }
    }

    /// <summary>
    /// 翻页信息
    /// </summary>
    public class PageInfo
    {
        public int CurrentPage { get; set; }

        public int PageSize { get; set; }

        public int TotalCounts { get; set; }

        public int TotalPages { get; set; }

        public ActionItem NextActionItem { get; set; }
    }

    /// <summary>
    /// 选项(下拉框、单选框)
    /// </summary>
    public class SItem
    {
        public string Text { get; set; }

        public string Value { get; set; }
    }
}
