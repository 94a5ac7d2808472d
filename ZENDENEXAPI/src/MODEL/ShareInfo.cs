using ZENDENEX.MODEL.Basic;

namespace ZENDENEX.MODEL
{
    /// <summary>
    /// 短信分享信息
    /// </summary>
    public class SmsShareInfo
    {
        public StatusInfo statusInfo { get; set; }

        public string AIID { get; set; }

        public string URL { get; set; }

        public string Title { get; set; }
    }

    /// <summary>
    /// 分享的功能项. ActionItem is the raw text of the shared item.
    /// </summary>
    public class ShareActionItem
    {
        public StatusInfo statusInfo { get; set; }

        public string SID { get; set; }

        public string ActionItem { get; set; }
    }

    /// <summary>
    /// 个性化功能项
    /// </summary>
    public class ZActionItem
    {
        public StatusInfo statusInfo { get; set; }

        public ActionItem actionItem { get; set; }
    }
}
