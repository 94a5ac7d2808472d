/*
 * Plain holders for a column list reply. Each Item is one column with its ZID, name, image and
 * action items. ItemInfo wraps the columns with paging, menu actions, Hide flags and an optional
 * WebModeInfo for the home page's web mode.
 */
using System.Collections.ObjectModel;
using ZENDENEX.MODEL.Basic;

namespace ZENDENEX.MODEL
{
    /// <summary>
    /// 栏目(ZID)
    /// </summary>
    public class Item
    {
        public string ZName { get; set; }

        /// <summary>
        /// Kept as text here, while ActionItem.ZID and CItem.ZID are int.
        /// </summary>
        public string ZID { get; set; }

        public bool IsSelected { get; set; }

        public string ZIMG { get; set; }

        public string ImgVer { get; set; }

        public string ZComment { get; set; }

        /// <summary>
        /// Spelled ationItems, unlike the actionItems of the other models.
        /// </summary>
        public Collection<ActionItem> ationItems { get; set; }

        public StatusInfo statusInfo { get; set; }
    }

    /// <summary>
    /// 栏目列表信息
    /// </summary>
    public class ItemInfo
    {
        public StatusInfo statusInfo { get; set; }

        public PageInfo pageInfo { get; set; }

        public string OrgHTML { get; set; }

        public int UIControl { get; set; }

        public string MoreURL { get; set; }

        public bool HideNew { get; set; }

        public bool HideDZ { get; set; }

        public bool HideAccount { get; set; }

        public bool HideMore { get; set; }

        public Collection<ActionItem> menuActionItem { get; set; }

        /// <summary>
        /// Null when not set; when present, each of its flags is false unless set.
        /// </summary>
        public WebModeInfo webModeInfo { get; set; }

        public Collection<Item> items { get; set; }
    }

    /// <summary>
    /// 首页网页模式
    /// </summary>
    public class WebModeInfo
    {
        public int WebMode { get; set; }

        public string URI { get; set; }

        public bool FullScreen { get; set; }

        public bool FixLanscape { get; set; }

        public bool FixPortrait { get; set; }

        public bool ShowToolBar { get; set; }

        public bool ShowTabbar { get; set; }
    }
}
