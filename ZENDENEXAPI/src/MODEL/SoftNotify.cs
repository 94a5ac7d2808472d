/*
 * Plain property bags for a list of notices: SoftNotify holds a StatusInfo, a PageInfo, a
 * NewLastID and a Collection of NotifyItem, each item having a NotifyID, a NotifyTxt and a
 * DownURL.
 */
using System.Collections.ObjectModel;
using ZENDENEX.MODEL.Basic;

namespace ZENDENEX.MODEL
{
    /// <summary>
    /// 软件公告
    /// </summary>
    public class SoftNotify
    {
        public StatusInfo statusInfo { get; set; }

        public PageInfo pageInfo { get; set; }

        public int NewLastID { get; set; }

        public Collection<NotifyItem> nitems { get; set; }
    }

    /// <summary>
    /// 公告项
    /// </summary>
    public class NotifyItem
    {
        public int NotifyID { get; set; }

        public string NotifyTxt { get; set; }

        public string DownURL { get; set; }
    }
}
