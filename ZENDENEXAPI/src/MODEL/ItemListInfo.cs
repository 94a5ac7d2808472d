/*
 * Plain holders for a list reply. ItemListInfo carries status, paging, title, back data and two
 * kinds of entries: content items (CItem) and category items (LItem). A CItem may carry a CObject
 * with one richer record: Taobao goods, a Weibo post, a forum post or a map place. Nothing is
 * checked or filled in here: collections and objects start as null, numbers as 0 and flags as
 * false.
 */
using System.Collections.ObjectModel;
using ZENDENEX.MODEL.Basic;

namespace ZENDENEX.MODEL
{
    /// <summary>
    /// 列表信息
    /// </summary>
    public class ItemListInfo
    {
        public StatusInfo statusInfo { get; set; }

        public PageInfo pageInfo { get; set; }

        public string Title { get; set; }

        public bool HasBack { get; set; }

        public string BackParam { get; set; }

        public string Comment { get; set; }

        public Collection<ActionItem> actionItems { get; set; }

        /// <summary>
        /// Content entries and category entries sit in separate collections; either may be null.
        /// </summary>
        public Collection<CItem> cItems { get; set; }

        public Collection<LItem> lItems { get; set; }
    }

    /// <summary>
    /// 列表内容项
    /// </summary>
    public class CItem
    {
        public string Title { get; set; }

        public long ID { get; set; }

        public string AddDate { get; set; }

        public string SourceName { get; set; }

        public string Summary { get; set; }

        public string ImgURL { get; set; }

        public string IMG { get; set; }

        public string ZName { get; set; }

        public int ZID { get; set; }

        public Collection<ActionItem> actionItems { get; set; }

        /// <summary>
        /// Null for an entry without an attached object.
        /// </summary>
        public CObject cobject { get; set; }
    }

    /// <summary>
    /// 列表分类项
    /// </summary>
    public class LItem
    {
        public string CataName { get; set; }

        public int ActionType { get; set; }

        public string ActionParam { get; set; }

        public string IMG { get; set; }

        public string ImgURL { get; set; }

        public Collection<ActionItem> actionItems { get; set; }
    }

    /// <summary>
    /// 列表项附加对象. CType tells which item is set: 1 Taobao, 2 Weibo, 3 forum post, 10 map.
    /// </summary>
    public class CObject
    {
        /// <summary>
        /// An int, so an unset type reads as 0, which none of the listed types uses.
        /// </summary>
        public int CType { get; set; }

        public TaobaoListItem taobaoListItem { get; set; }

        public WeiboTimelineItem weiboTimelineItem { get; set; }

        public ForumPostListItem forumPostListItem { get; set; }

        public MapListItem mapListItem { get; set; }
    }

    public class TaobaoListItem
    {
        public int DealNumber { get; set; }

        /// <summary>
        /// Prices and freight use decimal, so an amount such as 12.30 keeps its cents exactly.
        /// </summary>
        public decimal Freight { get; set; }

        public string Name { get; set; }

        public decimal OriginalPrice { get; set; }

        public string Picture { get; set; }

        public decimal PromotionPrice { get; set; }

        public int PromotionType { get; set; }

        public string Source { get; set; }

        public string Status { get; set; }
    }

    public class WeiboTimelineItem
    {
        public string Avatar { get; set; }

        public long CommentNumber { get; set; }

        public string Name { get; set; }

        public string Content { get; set; }

        public string Picture { get; set; }

        /// <summary>
        /// Times stay as the text that was delivered; nothing here parses them.
        /// </summary>
        public string CreateTime { get; set; }

        public long ForwardNumber { get; set; }
    }

    public class ForumPostListItem
    {
        public string Creator { get; set; }

        public string LastReplyName { get; set; }

        public string LastReplyTime { get; set; }

        public long PageView { get; set; }

        public string Picture { get; set; }

        public string CreateTime { get; set; }

        public long ReplyNumber { get; set; }

        public string Title { get; set; }
    }

    public class MapListItem
    {
        public string Address { get; set; }

        public string Icon { get; set; }

        public string Picture { get; set; }

        public string Telephone { get; set; }

        public string Title { get; set; }

        public string Vehicle { get; set; }

        /// <summary>
        /// Map.OnNavigatedTo fills these from the lat and lng query values and reads a missing or
        /// unreadable value as 0. A point at 0, 0 can therefore mean that no usable coordinates
        /// were given.
        /// </summary>
        public double Latitude { get; set; }

        public double Longitude { get; set; }

        /// <summary>
        /// Separate from Latitude and Longitude; the map page's single-pin path leaves them at 0.
        /// </summary>
        public double ForeignLatitude { get; set; }

        public double ForeignLongitude { get; set; }
    }
}
