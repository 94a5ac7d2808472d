/*
 * Converts XML elements from API responses into model objects: status info, paging info, action
 * items, content objects and their item variants, select items, web mode settings and notify
 * items. Every method is static and reads named child elements one at a time. It puts an empty
 * string, 0, false or null in place of any child that is absent, and passes present text through
 * parsing extensions such as ParseInt, ParseBool or GetQueryBool. The methods nest: status parsing
 * calls the action-item list parser, page parsing calls the single action-item parser, and
 * ReturnCObject dispatches on CType to one of four item parsers. No state is kept between calls,
 * and failures become a null result only where a method catches them, with the caught exception
 * type differing from method to method.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using ZENDENEX.MODEL;
using ZENDENEX.MODEL.Basic;
using ZENDENEX.FUNC;
using System.Collections.ObjectModel;

namespace ZENDENEX.API.objects
{
    /// <summary>
    /// Holds only static methods and no fields; a caller hands in the element for one object and
    /// gets back a new model instance or null.
    /// </summary>
    public class APIBasicInfo
    {
        /// <summary>
        /// Returns null for a null element; otherwise builds a StatusInfo in which each missing
        /// child keeps its default. SuggestActionItems comes from ReturnActionItems, so it stays
        /// null both when its element is absent and when that parser gives up after a
        /// NullReferenceException.
        /// </summary>
        public static StatusInfo ReturnStatuInfo(XElement element)
        {
            if (element != null)
            {
                return
                    new StatusInfo
                    {
                        ErrorDetailCode = element.Element("ErrorDetailCode") == null ? string.Empty : element.Element("ErrorDetailCode").Value,
                        ReturnCode = element.Element("ReturnCode") == null ? string.Empty : element.Element("ReturnCode").Value,
                        Status = element.Element("Status") == null ? false : element.Element("Status").Value.GetQueryBool(),
                        Version = element.Element("Version") == null ? string.Empty : element.Element("Version").Value,
                        NoRetry = element.Element("NoRetry") == null ? false : element.Element("NoRetry").Value.GetQueryBool(),
                        IsStartUp = element.Element("IsStartUp") == null ? false : element.Element("IsStartUp").Value.GetQueryBool(),
                        SuggestActionItems = element.Element("SuggestActionItems") == null ? null : ReturnActionItems(element.Element("SuggestActionItems"))
                    };

            }
            return null;
        }

        /// <summary>
        /// Builds paging details; absent counts become 0, so an absent TotalPages cannot be told
        /// apart from a real zero. NextActionItem is filled by ReturnActionItem, which is not
        /// wrapped in a try here, so an exception from it reaches the caller.
        /// </summary>
        public static PageInfo ReturnPageInfo(XElement element)
        {
            if (element != null)
            {
                return
                   new PageInfo
                   {
                       CurrentPage = element.Element("CurrentPage") == null ? 0 : element.Element("CurrentPage").Value.GetQueryInt(),
                       PageSize = element.Element("PageSize") == null ? 0 : element.Element("PageSize").Value.GetQueryInt(),
                       TotalCounts = element.Element("TotalCounts") == null ? 0 : element.Element("TotalCounts").Value.GetQueryInt(),
                       TotalPages = element.Element("TotalPages") == null ? 0 : element.Element("TotalPages").Value.GetQueryInt(),
                       NextActionItem = element.Element("NextActionItem") == null ? null : ReturnActionItem(element.Element("NextActionItem"))
                   };
            }
            return null;
        }

        /// <summary>
        /// Reads one action element into an ActionItem. String fields pass through GetQueryStr,
        /// ActionID and CacheTime are read as long, and ActionType, DynaID, UIControl and ZID are
        /// read as int. No exception is caught here, so whatever those extensions throw reaches the
        /// caller.
        /// </summary>
        public static ActionItem ReturnActionItem(XElement element)
        {
            if (element != null)
            {
                return
                    new ActionItem
                    {
                        ActionID = element.Element("ActionID") == null ? 0 : element.Element("ActionID").Value.ParseLong(),
                        ActionName = element.Element("ActionName") == null ? string.Empty : element.Element("ActionName").Value.GetQueryStr(),
                        ActionParam = element.Element("ActionParam") == null ? string.Empty : element.Element("ActionParam").Value.GetQueryStr(),
                        ActionType = element.Element("ActionType") == null ? 0 : element.Element("ActionType").Value.ParseInt(),
                        APIURL = element.Element("APIURL") == null ? string.Empty : element.Element("APIURL").Value.GetQueryStr(),
                        CacheTime = element.Element("CacheTime") == null ? 0 : element.Element("CacheTime").Value.ParseLong(),
                        ConfirmTitle = element.Element("ConfirmTitle") == null ? string.Empty : element.Element("ConfirmTitle").Value.GetQueryStr(),
                        DefaultAction = element.Element("DefaultAction") == null ? false : element.Element("DefaultAction").Value.ParseBool(),
                        Description = element.Element("Description") == null ? string.Empty : element.Element("Description").Value.GetQueryStr(),
                        DynaID = element.Element("DynaID") == null ? 0 : element.Element("DynaID").Value.ParseInt(),
                        IMG = element.Element("IMG") == null ? string.Empty : element.Element("IMG").Value.GetQueryStr(),
                        SourceID = element.Element("SourceID") == null ? string.Empty : element.Element("SourceID").Value.GetQueryStr(),
                        UIBack = element.Element("UIBack") == null ? false : element.Element("UIBack").Value.ParseBool(),
                        UIControl = element.Element("UIControl") == null ? 0 : element.Element("UIControl").Value.ParseInt(),
                        UIWindow = element.Element("UIWindow") == null ? false : element.Element("UIWindow").Value.ParseBool(),
                        ZID = element.Element("ZID") == null ? 0 : element.Element("ZID").Value.ParseInt()
                    };
            }
            return null;
        }

        /// <summary>
        /// Collects every ActionItem element below the given element at any depth, because
        /// Descendants walks the whole subtree in document order. With no ActionItem elements the
        /// result is an empty collection, not null; null comes back only for a null element or when
        /// a NullReferenceException is caught.
        /// </summary>
        public static Collection<ActionItem> ReturnActionItems(XElement element)
        {
            if(element!=null)
            {
                try
                {
                    // ToList runs the query at once, so any exception from a field parse is raised
                    // inside this try; only NullReferenceException is caught, and any other type
                    // reaches the caller.
                    return new Collection<ActionItem>(
                          (from actionItem in element.Descendants("ActionItem")
                           select
                               new ActionItem
                               {
                                   // Here string fields are stored as the raw element text without
                                   // GetQueryStr, CacheTime is parsed as int and DynaID as long,
                                   // whereas ReturnActionItem reads CacheTime as long and DynaID
                                   // as int.
                                   ActionID = actionItem.Element("ActionID") == null ? 0 : actionItem.Element("ActionID").Value.ParseLong(),
                                   ActionType = actionItem.Element("ActionType") == null ? 0 : actionItem.Element("ActionType").Value.ParseInt(),
                                   ActionName = actionItem.Element("ActionName") == null ? string.Empty : actionItem.Element("ActionName").Value,
                                   ZID = actionItem.Element("ZID") == null ? 0 : actionItem.Element("ZID").Value.ParseInt(),
                                   SourceID = actionItem.Element("SourceID") == null ? string.Empty : actionItem.Element("SourceID").Value,
                                   DefaultAction = actionItem.Element("DefaultAction") == null ? false : actionItem.Element("DefaultAction").Value.ParseBool(),
                                   Description = actionItem.Element("Description") == null ? string.Empty : actionItem.Element("Description").Value,
                                   ActionParam = actionItem.Element("ActionParam") == null ? string.Empty : actionItem.Element("ActionParam").Value,
                                   IMG = actionItem.Element("IMG") == null ? string.Empty : actionItem.Element("IMG").Value,
                                   UIControl = actionItem.Element("UIControl") == null ? 0 : actionItem.Element("UIControl").Value.ParseInt(),
                                   UIWindow = actionItem.Element("UIWindow") == null ? false : actionItem.Element("UIWindow").Value.ParseBool(),
                                   UIBack = actionItem.Element("UIBack") == null ? false : actionItem.Element("UIBack").Value.ParseBool(),
                                   CacheTime = actionItem.Element("CacheTime") == null ? 0 : actionItem.Element("CacheTime").Value.ParseInt(),
                                   ConfirmTitle = actionItem.Element("ConfirmTitle") == null ? string.Empty : actionItem.Element("ConfirmTitle").Value,
                                   APIURL = actionItem.Element("APIURL") == null ? string.Empty : actionItem.Element("APIURL").Value,
                                   DynaID = actionItem.Element("DynaID") == null ? 0 : actionItem.Element("DynaID").Value.ParseLong()
                               }
                           ).ToList()
                     );
                }
                catch (NullReferenceException ex)
                {
                    // A single failing entry discards the whole list; no partial result is
                    // returned.
                    return null;
                }
            }
            return null;
        }

        /// <summary>
        /// Return CObject
        /// </summary>
        public static CObject ReturnCObject(XElement element)
        {
            // The instance is created before the null check but is returned only for a non-null
            // element; a null element gives null from the else branch.
            CObject cObject = new CObject();
            if (element != null)
            {
                try
                {
                    // CType selects the one child element that is read. A missing or unreadable
                    // CType becomes 0; for 0 or any value other than 1, 2, 3 or 10 no case matches,
                    // and the object comes back with every item field left unset.
                    cObject.CType = element.Element("CType") == null ? 0 : element.Element("CType").Value.ParseInt();
                    switch (cObject.CType)
                    {
                        case 1:
                            // Each case fills exactly one item field and leaves the others unset;
                            // an absent child element leaves that field null while CType keeps its
                            // value.
                            cObject.taobaoListItem = element.Element("TaobaoListItem") == null ? null : ReturnTaobaoListItem(element.Element("TaobaoListItem"));
                            break;
                        case 2:
                            cObject.weiboTimelineItem = element.Element("WeiboTimelineItem") == null ? null : ReturnWeiboTimelineItem(element.Element("WeiboTimelineItem"));
                            break;
                        case 3:
                            cObject.forumPostListItem = element.Element("ForumPostListItem") == null ? null : ReturnForumPostListItem(element.Element("ForumPostListItem"));
                            break; 
                        case 10:
                            cObject.mapListItem = element.Element("MapListItem") == null ? null : ReturnMapListItem(element.Element("MapListItem"));
                            break;
                    }
                }
                catch (NullReferenceException ex)
                {
                    // The item parsers turn failures inside their own try blocks into a null
                    // result instead of throwing. So a NullReferenceException caught here discards
                    // the whole object, not just one item.
                    return null;
                }


            }
            else
            {
                return null;
            }

            return cObject;
        }

        /// <summary>
        /// Builds a product list item from fixed child names: Freight and the two prices are
        /// decimals via ParseDecimal, and DealNumber and PromotionType are ints. The element is not
        /// null-checked, so a null element makes the first Element call throw a
        /// NullReferenceException, which the catch turns into a null result.
        /// </summary>
        public static TaobaoListItem ReturnTaobaoListItem(XElement element)
        {
            TaobaoListItem taobaoListItem = new TaobaoListItem();
            try
            {
                taobaoListItem.DealNumber =
                  element.Element("DealNumber") == null ? 0 : element.Element("DealNumber").Value.ParseInt();
                taobaoListItem.Freight =
                    element.Element("Freight") == null ? 0 : element.Element("Freight").Value.ParseDecimal();
                taobaoListItem.Name =
                   element.Element("Name") == null ? string.Empty : element.Element("Name").Value;
                taobaoListItem.OriginalPrice =
                   element.Element("OriginalPrice") == null ? 0 : element.Element("OriginalPrice").Value.ParseDecimal();
                taobaoListItem.Picture =
                   element.Element("Picture") == null ? string.Empty : element.Element("Picture").Value;
                taobaoListItem.PromotionPrice =
                    element.Element("PromotionPrice") == null ? 0 : element.Element("PromotionPrice").Value.ParseDecimal();
                taobaoListItem.PromotionType =
                   element.Element("PromotionType") == null ? 0 : element.Element("PromotionType").Value.ParseInt();
                taobaoListItem.Source =
                   element.Element("Source") == null ? string.Empty : element.Element("Source").Value;
                taobaoListItem.Status =
                  element.Element("Status") == null ? string.Empty : element.Element("Status").Value;
            }
            catch (Exception ex)
            {
                // An exception of any type replaces the partly filled item with null, so the
                // caller never receives an item with only some fields set.
                taobaoListItem = null;
            }
            return taobaoListItem;
        }

        /// <summary>
        /// Follows the same pattern as the product parser: CommentNumber and ForwardNumber are
        /// longs, and CreateTime is kept as raw text rather than parsed into a date.
        /// </summary>
        public static WeiboTimelineItem ReturnWeiboTimelineItem(XElement element)
        {
            WeiboTimelineItem weiboTimelineItem = new WeiboTimelineItem();
            try
            {
                weiboTimelineItem.Avatar =
                  element.Element("Avatar") == null ? string.Empty : element.Element("Avatar").Value;
                weiboTimelineItem.CommentNumber =
                    element.Element("CommentNumber") == null ? 0 : element.Element("CommentNumber").Value.ParseLong();
                weiboTimelineItem.Name =
                   element.Element("Name") == null ? string.Empty : element.Element("Name").Value;
                weiboTimelineItem.Content=
                   element.Element("Content") == null ? string.Empty : element.Element("Content").Value;
                weiboTimelineItem.Picture =
                    element.Element("Picture") == null ? string.Empty : element.Element("Picture").Value;
                weiboTimelineItem.CreateTime =
                   element.Element("CreateTime") == null ? string.Empty : element.Element("CreateTime").Value;
                weiboTimelineItem.ForwardNumber =
                   element.Element("ForwardNumber") == null ? 0 : element.Element("ForwardNumber").Value.ParseLong();
            }
            catch (Exception ex)
            {
                // A failed count parse or a null element gives null for the whole timeline item.
                weiboTimelineItem = null;
            }
            return weiboTimelineItem;
        }

        /// <summary>
        /// Reads a forum post summary: PageView and ReplyNumber are longs, and both CreateTime and
        /// LastReplyTime stay as unparsed text.
        /// </summary>
        public static ForumPostListItem ReturnForumPostListItem(XElement element)
        {
            ForumPostListItem forumPostListItem = new ForumPostListItem();

            try
            {
                forumPostListItem.Creator =
                  element.Element("Creator") == null ? string.Empty : element.Element("Creator").Value;
                forumPostListItem.LastReplyName =
                    element.Element("LastReplyName") == null ? string.Empty : element.Element("LastReplyName").Value;
                forumPostListItem.LastReplyTime =
                   element.Element("LastReplyTime") == null ? string.Empty : element.Element("LastReplyTime").Value;
                forumPostListItem.PageView =
                    element.Element("PageView") == null ? 0 : element.Element("PageView").Value.ParseLong();
                forumPostListItem.Picture =
                   element.Element("Picture") == null ? string.Empty : element.Element("Picture").Value;
                forumPostListItem.CreateTime =
                  element.Element("CreateTime") == null ? string.Empty : element.Element("CreateTime").Value;
                forumPostListItem.ReplyNumber =
                   element.Element("ReplyNumber") == null ? 0 : element.Element("ReplyNumber").Value.ParseLong();
                forumPostListItem.Title =
                   element.Element("Title") == null ? string.Empty : element.Element("Title").Value;
            }
            catch (Exception ex)
            {
                // As in the other item parsers, any failure yields null rather than a partly
                // filled post.
                forumPostListItem =null;
            }
            return forumPostListItem;
        }

        /// <summary>
        /// Text fields are copied as they are; only the four coordinates are parsed. For example,
        /// an absent Latitude gives 0 and "31.2" gives 31.2, but an empty Latitude element throws a
        /// FormatException and the whole item becomes null.
        /// </summary>
        public static MapListItem ReturnMapListItem(XElement element)
        {
            MapListItem mapListItem = new MapListItem();
            try
            {
                mapListItem.Address =
                 element.Element("Address") == null ? string.Empty : element.Element("Address").Value;
                mapListItem.Icon =
                    element.Element("Icon") == null ? string.Empty : element.Element("Icon").Value;
                mapListItem.Picture =
                   element.Element("Picture") == null ? string.Empty : element.Element("Picture").Value;
                mapListItem.Telephone =
                    element.Element("Telephone") == null ? string.Empty : element.Element("Telephone").Value;
                mapListItem.Title =
                   element.Element("Title") == null ? string.Empty : element.Element("Title").Value;
                mapListItem.Vehicle =
                  element.Element("Vehicle") == null ? string.Empty : element.Element("Vehicle").Value;
                // The server writes coordinates with a dot, so they are read in the invariant
                // culture; any text that does not parse makes the whole item null.
                mapListItem.Latitude =
                   element.Element("Latitude") == null ? 0 : double.Parse(element.Element("Latitude").Value, CultureInfo.InvariantCulture);
                mapListItem.Longitude =
                   element.Element("Longitude") == null ? 0 : double.Parse(element.Element("Longitude").Value, CultureInfo.InvariantCulture);
                mapListItem.ForeignLatitude =
                  element.Element("ForeignLatitude") == null ? 0 : double.Parse(element.Element("ForeignLatitude").Value, CultureInfo.InvariantCulture);
                mapListItem.ForeignLongitude =
                   element.Element("ForeignLongitude") == null ? 0 : double.Parse(element.Element("ForeignLongitude").Value, CultureInfo.InvariantCulture);
            }
            catch (Exception ex)
            {
                mapListItem = null;
            }
            return mapListItem;
        }

        /// <summary>
        /// Return SItems
        /// </summary>
        public static Collection<SItem> ReturnSItems(XElement element)
        {
            // Entries are read first from SItem elements anywhere under the given element. Only
            // when there are none does the method fall back to Item elements, which carry the same
            // Text and Value children.
            if (element != null)
            {
                try
                {
                    Collection<SItem> sItems =
                           new Collection<SItem>(
                               (from actionItem in element.Descendants("SItem")
                                select new SItem
                                {
                                    Text = actionItem.Element("Text") == null ? string.Empty : actionItem.Element("Text").Value,
                                    Value = actionItem.Element("Value") == null ? string.Empty : actionItem.Element("Value").Value
                                }
                           ).ToList()
                           );
                    if (sItems == null || sItems.Count == 0)
                    {
                        // For example, a list holding only Item children with Text A and Value 1
                        // has no SItem, so this fallback yields one SItem with Text A and Value 1.
                        // If even one SItem existed anywhere, every Item element would be ignored.
                        sItems =
                               new Collection<SItem>(
                                   (from actionItem in element.Descendants("Item")
                                    select new SItem
                                    {
                                        Text = actionItem.Element("Text") == null ? string.Empty : actionItem.Element("Text").Value,
                                        Value = actionItem.Element("Value") == null ? string.Empty : actionItem.Element("Value").Value
                                    }
                               ).ToList()
                               );
                    }

                    // When neither element name occurs, the result is an empty collection, not
                    // null.
                    return sItems;

                }
                catch (NullReferenceException ex)
                {
                    // Only a NullReferenceException is turned into null; other exception types
                    // raised while reading entries reach the caller.
                    return null;
                }
            }
            return null;
        }

        #region ret real time moudle info
        /// <summary>
        /// Maps display settings for a web view: every absent flag is false and an absent WebMode
        /// is 0. No exception is caught, so parse failures reach the caller.
        /// </summary>
        public static WebModeInfo ReturnWebModeInfo(XElement element)
        {

            if(element!=null)
            {
                return
                    new WebModeInfo
                    {
                        WebMode = element.Element("WebMode") == null ? 0 : element.Element("WebMode").Value.ParseInt(),
                        URI = element.Element("URI") == null ? string.Empty : element.Element("URI").Value,
                        FullScreen = element.Element("FullScreen") == null ? false : element.Element("FullScreen").Value.ParseBool(),
                        FixLanscape = element.Element("FixLanscape") == null ? false : element.Element("FixLanscape").Value.ParseBool(),
                        FixPortrait = element.Element("FixPortrait") == null ? false : element.Element("FixPortrait").Value.ParseBool(),
                        ShowToolBar = element.Element("ShowToolBar") == null ? false : element.Element("ShowToolBar").Value.ParseBool(),
                        ShowTabbar = element.Element("ShowTabbar") == null ? false : element.Element("ShowTabbar").Value.ParseBool()
                    };    
            }
            return null;
        }


        /// <summary>
        /// Returns every Item element found at any depth as a NotifyItem, with NotifyID parsed as
        /// int and the two texts kept raw. No Item elements gives an empty collection; null comes
        /// only from a null element or a caught NullReferenceException.
        /// </summary>
        public static Collection<NotifyItem> ReturnNotifyItem(XElement element)
        {
            if (element != null)
            {
                try
                {
                    return new Collection<NotifyItem>(
                          (from notifyItem in element.Descendants("Item")
                           select
                               new NotifyItem
                               {
                                   NotifyID = notifyItem.Element("NotifyID") == null ? 0 : notifyItem.Element("NotifyID").Value.ParseInt(),
                                   NotifyTxt = notifyItem.Element("NotifyTxt") == null ? string.Empty : notifyItem.Element("NotifyTxt").Value,
                                   DownURL = notifyItem.Element("DownURL") == null ? string.Empty : notifyItem.Element("DownURL").Value
                               }
                           ).ToList()
                     );
                }
                catch (NullReferenceException ex)
                {
                    return null;
                }
            }
            return null;
        }
        #endregion
    }
}
