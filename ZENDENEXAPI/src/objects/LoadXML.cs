/*
 * Turns XML reply strings into model objects. Each public static method parses one string with
 * XDocument.Parse and reads direct children of the Zendenex root. It fills a new model object and
 * uses empty strings, 0, false or null for elements that are missing. Nested blocks such as
 * status, paging, action items, selection items and notify items are handed to APIBasicInfo
 * builders, and text values pass through conversion helpers imported from ZENDENEX.FUNC. Most
 * methods check for empty input and wrap their work in try so that failure gives null; four let
 * exceptions reach the caller, and ReturnSoftNotify swallows them but still returns its object.
 * The methods share no state, so they can be called in any order.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml.Linq;
using ZENDENEX.FUNC;
using ZENDENEX.MODEL;
using ZENDENEX.MODEL.Basic;

namespace ZENDENEX.API.objects
{
    /// <summary>
    /// Each method reads one reply whose root element is Zendenex; a reply with another root makes
    /// the first Element call return null and the next call throw.
    /// </summary>
    public static class LoadXML
    {
        #region 接收XMl数据
        /// <summary>
        /// 接收XMl数据返回状态信息
        /// </summary>
        /// <param name="strXML"></param>
        /// <returns></returns>
        public static StatusInfo ReturnStatusInfo(string strXML)
        {
            // This default is never handed back: a successful path returns what
            // APIBasicInfo.ReturnStatuInfo built, and every other path returns null.
            StatusInfo info= new StatusInfo();
            try
            {
                // Null or empty input returns null before XDocument.Parse is reached, so no
                // exception is raised for it.
                if (!string.IsNullOrEmpty(strXML))
                {
                    XDocument xdoc = XDocument.Parse(strXML);
                    // A reply with no StatusInfo child gives null, not an empty object. The other
                    // parsers here still return their result in that case, with statusInfo set to
                    // null.
                    if (xdoc.Element("Zendenex").Element("StatusInfo") != null)
                    {
                        info = APIBasicInfo.ReturnStatuInfo(xdoc.Element("Zendenex").Element("StatusInfo"));
                        return info;
                    }
                    else
                        return null;
                }
                else
                    return null;
            }
            catch
            {
                // Malformed XML or a missing Zendenex root ends here and gives null.
                return null;
            }
        }

        /// <summary>
        ///  接收XMl数据返回LoginInfo
        /// </summary>
        /// <param name="strXML"></param>
        /// <returns></returns>
        public static LoginInfo ReturnLoginInfo(string strXML)
        {
            // Unlike ReturnStatusInfo, a missing StatusInfo does not make the result null. The
            // LoginInfo comes back with statusInfo null, so callers must check both the result and
            // its statusInfo.
            LoginInfo loginInfo = new LoginInfo();
            try
            {
                if (!string.IsNullOrEmpty(strXML))
                {
                    XDocument xdoc = XDocument.Parse(strXML);
                    if (xdoc.Element("Zendenex").Element("StatusInfo") != null)
                        loginInfo.statusInfo = APIBasicInfo.ReturnStatuInfo(xdoc.Element("Zendenex").Element("StatusInfo"));
                    else
                        loginInfo.statusInfo = null;
                    // A missing LoginStr becomes an empty string. XElement.Value joins all text
                    // inside the element, so any child markup under LoginStr is flattened into one
                    // string.
                    loginInfo.LoginStr = xdoc.Element("Zendenex").Element("LoginStr") == null ? string.Empty : xdoc.Element("Zendenex").Element("LoginStr").Value;
                    return loginInfo;
                }
                else
                    return null;
            }
            catch
            {
                // Malformed XML or a missing Zendenex root gives null.
                return null;
            }
        }

        /// <summary>
        /// 获取自动登录信息
        /// </summary>
        /// <param name="strXML"></param>
        /// <returns></returns>
        public static AutoRegisterInfo ReturnAutoRegisterInfo(string strXML)
        {
            // Each of UserName, PassWord and LoginStr falls back to an empty string on its own, so
            // a reply may carry any subset of them and still yield an object.
            AutoRegisterInfo autoRegisterInfo = new AutoRegisterInfo();
            try
            {
                if (!string.IsNullOrEmpty(strXML))
                {
                    XDocument xdoc = XDocument.Parse(strXML);
                    if (xdoc.Element("Zendenex").Element("StatusInfo") != null)
                        autoRegisterInfo.statusInfo = APIBasicInfo.ReturnStatuInfo(xdoc.Element("Zendenex").Element("StatusInfo"));
                    else
                        autoRegisterInfo.statusInfo = null;
                    autoRegisterInfo.UserName = xdoc.Element("Zendenex").Element("UserName") == null ? string.Empty : xdoc.Element("Zendenex").Element("UserName").Value;
                    // Tag names are matched case-sensitively. For example, a reply that sends
                    // Password instead of PassWord leaves PassWord empty without any error.
                    autoRegisterInfo.PassWord = xdoc.Element("Zendenex").Element("PassWord") == null ? string.Empty : xdoc.Element("Zendenex").Element("PassWord").Value;
                    autoRegisterInfo.LoginStr = xdoc.Element("Zendenex").Element("LoginStr") == null ? string.Empty : xdoc.Element("Zendenex").Element("LoginStr").Value;
                    return autoRegisterInfo;
                }
                else
                    return null;
            }
            catch
            {
                // Malformed XML or a missing Zendenex root gives null.
                return null;
            }
        }

        /// <summary>
        /// 接收XMl数据返回FCId列表信息
        /// </summary>
        /// <param name="strXML"></param>
        /// <returns></returns>
        public static ItemInfo ReturnZIDList(string strXML)
        {
            // Collects a page of items along with the display switches for it. Each optional root
            // child is tested separately, so a missing element resets only its own field to the
            // default in its else branch.
            ItemInfo items = new ItemInfo();
            try
            {
                if (!string.IsNullOrEmpty(strXML))
                {
                    XDocument xdoc = XDocument.Parse(strXML);
                    if (xdoc.Element("Zendenex").Element("StatusInfo") != null)
                        items.statusInfo = APIBasicInfo.ReturnStatuInfo(xdoc.Element("Zendenex").Element("StatusInfo"));
                    else
                        items.statusInfo = null;
                    // Paging data is built by APIBasicInfo.ReturnPageInfo. When PageInfo is
                    // absent, pageInfo stays null, and callers reading page numbers must allow for
                    // that.
                    if (xdoc.Element("Zendenex").Element("PageInfo") != null)
                        items.pageInfo = APIBasicInfo.ReturnPageInfo(xdoc.Element("Zendenex").Element("PageInfo"));
                    else
                        items.pageInfo = null;

                    if (xdoc.Element("Zendenex").Element("OrgHTML") != null)
                        items.OrgHTML = xdoc.Element("Zendenex").Element("OrgHTML").Value;
                    else
                        items.OrgHTML = string.Empty;

                    // The UIControl text goes through GetQueryInt. An absent element gives 0, so a
                    // caller cannot tell a missing UIControl from one whose converted value is 0.
                    if (xdoc.Element("Zendenex").Element("UIControl") != null)
                        items.UIControl = xdoc.Element("Zendenex").Element("UIControl").Value.GetQueryInt();
                    else
                        items.UIControl = 0;

                    if (xdoc.Element("Zendenex").Element("MoreURL") != null)
                        items.MoreURL = xdoc.Element("Zendenex").Element("MoreURL").Value;
                    else
                        items.MoreURL = string.Empty;

                    // The four Hide flags follow one pattern: GetQueryBool runs only on an element
                    // that is present, and a missing element means false. A flag can therefore be
                    // true only when the reply includes it.
                    if (xdoc.Element("Zendenex").Element("HideNew") != null)
                        items.HideNew = xdoc.Element("Zendenex").Element("HideNew").Value.GetQueryBool();
                    else
                        items.HideNew = false;

                    if (xdoc.Element("Zendenex").Element("HideDZ") != null)
                        items.HideDZ = xdoc.Element("Zendenex").Element("HideDZ").Value.GetQueryBool();
                    else
                        items.HideDZ = false;

                    if (xdoc.Element("Zendenex").Element("HideAccount") != null)
                        items.HideAccount = xdoc.Element("Zendenex").Element("HideAccount").Value.GetQueryBool();
                    else
                        items.HideAccount = false;

                    if (xdoc.Element("Zendenex").Element("HideMore") != null)
                        items.HideMore = xdoc.Element("Zendenex").Element("HideMore").Value.GetQueryBool();
                    else
                        items.HideMore = false;

                    // MenuActionItems is a separate block from the per-item actions read below,
                    // though both are built by ReturnActionItems.
                    if (xdoc.Element("Zendenex").Element("MenuActionItems") != null)
                        items.menuActionItem = APIBasicInfo.ReturnActionItems(xdoc.Element("Zendenex").Element("MenuActionItems"));
                    else
                        items.menuActionItem = null;

                    // The web mode block is delegated whole to ReturnWebModeInfo; when it is
                    // absent, webModeInfo stays null.
                    if (xdoc.Element("Zendenex").Element("WebModeInfo") != null)
                        items.webModeInfo = APIBasicInfo.ReturnWebModeInfo(xdoc.Element("Zendenex").Element("WebModeInfo"));
                    else
                        items.webModeInfo = null;

                    if (xdoc.Descendants("Item") != null)
                    {
                        // Descendants searches the whole document at every depth, so each Item
                        // element anywhere becomes one entry, in document order. ToList runs the
                        // projection here, inside the try, so a throw from any helper for any item
                        // makes the whole reply null. In ZIMG the {0} placeholder is filled with a
                        // fixed size, so img_{0}.png becomes img_96x96.png. IsSelected uses the
                        // static Parse.ParseBool rather than GetQueryBool.
                        items.items = new Collection<Item>(xdoc.Descendants("Item").Select(ItemElement => new Item()
                        {
                            ZName = ItemElement.Element("ZName") == null ? string.Empty : ItemElement.Element("ZName").Value,
                            ZID = ItemElement.Element("ZID") == null ? string.Empty : ItemElement.Element("ZID").Value,
                            IsSelected = ItemElement.Element("IsSelected") != null && Parse.ParseBool(ItemElement.Element("IsSelected").Value),
                            ZIMG = ItemElement.Element("ZIMG") == null ? string.Empty : ItemElement.Element("ZIMG").Value.Replace("{0}","96x96"),
                            ImgVer = ItemElement.Element("ImgVer") == null ? string.Empty : ItemElement.Element("ImgVer").Value,
                            ZComment = ItemElement.Element("ZComment") == null ? string.Empty : ItemElement.Element("ZComment").Value,
                            ationItems = APIBasicInfo.ReturnActionItems(ItemElement)
                        }).ToList());
                    }
                    else
                    {
                        items = null;
                    }
                    // When the reply has no Item elements, the projection yields an empty
                    // collection, so items holds zero entries rather than being null.
                    return items;
                }
                else
                    return null;
            }
            catch
            {
                // Malformed XML, a missing Zendenex root or any failure while building items gives
                // null for the whole reply.
                return null;
            }
        }

        /// <summary>
        /// 接收XMl数据返回单个FCId信息
        /// </summary>
        /// <param name="strXML"></param>
        /// <returns></returns>
        public static Item ReturnItemInfo(string strXML)
        {
            // Reads a single item from direct children of Zendenex rather than from an Item
            // element. Every string goes through GetQueryStr, whereas ReturnZIDList copies the raw
            // Value for the same fields.
            Item item = new Item();
            // This parser has no try block: null, empty or malformed XML, or a root other than
            // Zendenex, throws to the caller instead of returning null.
            XDocument xdoc = XDocument.Parse(strXML);
            if (xdoc.Element("Zendenex").Element("StatusInfo") != null)
                item.statusInfo = APIBasicInfo.ReturnStatuInfo(xdoc.Element("Zendenex").Element("StatusInfo"));
            else
                item.statusInfo = null;
            if (xdoc.Element("Zendenex").Element("ZID") != null)
                item.ZID = xdoc.Element("Zendenex").Element("ZID").Value.GetQueryStr();
            else
                item.ZID = string.Empty;
            // ZIMG is stored as sent, placeholder included; in this class only ReturnZIDList
            // replaces {0} with 96x96.
            if (xdoc.Element("Zendenex").Element("ZIMG") != null)
                item.ZIMG = xdoc.Element("Zendenex").Element("ZIMG").Value.GetQueryStr();
            else
                item.ZIMG = string.Empty;
            if (xdoc.Element("Zendenex").Element("ImgVer") != null)
                item.ImgVer = xdoc.Element("Zendenex").Element("ImgVer").Value.GetQueryStr();
            else
                item.ImgVer = string.Empty;
            if (xdoc.Element("Zendenex").Element("ZName") != null)
                item.ZName = xdoc.Element("Zendenex").Element("ZName").Value.GetQueryStr();
            else
                item.ZName = string.Empty;
            if (xdoc.Element("Zendenex").Element("ZComment") != null)
                item.ZComment = xdoc.Element("Zendenex").Element("ZComment").Value.GetQueryStr();
            else
                item.ZComment = string.Empty;
            // IsSelected is converted with GetQueryBool here, while ReturnZIDList uses
            // Parse.ParseBool for the same tag.
            if (xdoc.Element("Zendenex").Element("IsSelected") != null)
                item.IsSelected = xdoc.Element("Zendenex").Element("IsSelected").Value.GetQueryBool();
            else
                item.IsSelected = false;
            // Per-item actions come from an ActionItems child here, whereas ReturnZIDList hands
            // the whole Item element to ReturnActionItems.
            if (xdoc.Element("Zendenex").Element("ActionItems") != null)
                item.ationItems = APIBasicInfo.ReturnActionItems(xdoc.Element("Zendenex").Element("ActionItems"));
            else
                item.ationItems = null;
            return item;
        }

        /// <summary>
        /// 得到单个     List对象
        /// </summary>
        /// <param name="strXML"></param>
        /// <returns></returns>
        public static ItemListInfo ReturnList(string strXML)
        {
            // Builds a list screen with header fields and two separate collections, one of CItem
            // rows and one of LItem rows. Both collections are gathered from the whole document,
            // so a reply may carry either, both or neither.
            ItemListInfo ListInfo = new ItemListInfo();
            try
            {
                if (!string.IsNullOrEmpty(strXML))
                {
                    XDocument xdoc = XDocument.Parse(strXML);
                    if (xdoc.Element("Zendenex").Element("StatusInfo") != null)
                        ListInfo.statusInfo = APIBasicInfo.ReturnStatuInfo(xdoc.Element("Zendenex").Element("StatusInfo"));
                    else
                        ListInfo.statusInfo = null;
                    if (xdoc.Element("Zendenex").Element("PageInfo") != null)
                        ListInfo.pageInfo = APIBasicInfo.ReturnPageInfo(xdoc.Element("Zendenex").Element("PageInfo"));
                    else
                        ListInfo.pageInfo = null;
                    // Title, BackParam and Comment default to empty strings. HasBack
                    // short-circuits, so ParseBool runs only when that element exists and the
                    // value is false otherwise.
                    ListInfo.Title = xdoc.Element("Zendenex").Element("Title") == null ? string.Empty : xdoc.Element("Zendenex").Element("Title").Value;
                    ListInfo.HasBack = xdoc.Element("Zendenex").Element("HasBack") != null && xdoc.Element("Zendenex").Element("HasBack").Value.ParseBool();
                    ListInfo.BackParam = xdoc.Element("Zendenex").Element("BackParam") == null ? string.Empty : xdoc.Element("Zendenex").Element("BackParam").Value;
                    ListInfo.Comment = xdoc.Element("Zendenex").Element("Comment") == null ? string.Empty : xdoc.Element("Zendenex").Element("Comment").Value;
                    if (xdoc.Element("Zendenex").Element("ActionItems") != null)
                        ListInfo.actionItems = APIBasicInfo.ReturnActionItems(xdoc.Element("Zendenex").Element("ActionItems"));
                    else
                        ListInfo.actionItems = null;
                    if (xdoc.Descendants("CItems") != null)
                    {
                        // Each CItem element at any depth becomes one CItem. ID goes through
                        // ParseLong and ZID through ParseInt. The image tag is read as ImgUrl here
                        // but as ImgURL for LItem, and the case must match exactly. CObject is
                        // built only when present; otherwise cobject is null. ReturnActionItems
                        // receives the whole CItem element, so what it reads is found relative to
                        // that row.
                        ListInfo.cItems = new Collection<CItem>(xdoc.Descendants("CItem").Select(ItemElement => new CItem()
                        {
                            Title = ItemElement.Element("Title") == null ? string.Empty : ItemElement.Element("Title").Value,
                            ID = ItemElement.Element("ID") == null ? 0 : ItemElement.Element("ID").Value.ParseLong(),
                            AddDate = ItemElement.Element("AddDate") == null ? string.Empty : ItemElement.Element("AddDate").Value.GetQueryStr(),
                            SourceName = ItemElement.Element("SourceName") == null ? string.Empty : ItemElement.Element("SourceName").Value,
                            Summary = ItemElement.Element("Summary") == null ? string.Empty : ItemElement.Element("Summary").Value,
                            ImgURL = ItemElement.Element("ImgUrl") == null ? string.Empty : ItemElement.Element("ImgUrl").Value,
                            IMG = ItemElement.Element("IMG") == null ? string.Empty : ItemElement.Element("IMG").Value,
                            ZName = ItemElement.Element("ZName") == null ? string.Empty : ItemElement.Element("ZName").Value,
                            ZID = ItemElement.Element("ZID") == null ? 0 : ItemElement.Element("ZID").Value.ParseInt(),
                            actionItems = APIBasicInfo.ReturnActionItems(ItemElement),
                            cobject = ItemElement.Element("CObject") == null ? null : APIBasicInfo.ReturnCObject(ItemElement.Element("CObject"))
                        }).ToList());
                    }
                    else
                        ListInfo.cItems = null;

                    if (xdoc.Descendants("LItems") != null)
                    {
                        // Each LItem element at any depth becomes one LItem. ActionType defaults
                        // to 0 and ActionParam passes through GetQueryStr, while CataName, IMG and
                        // ImgURL are copied raw.
                        ListInfo.lItems = new Collection<LItem>(xdoc.Descendants("LItem").Select(ItemElement => new LItem()
                        {
                            CataName = ItemElement.Element("CataName") == null ? string.Empty : ItemElement.Element("CataName").Value,
                            ActionType = ItemElement.Element("ActionType") == null ? 0 : ItemElement.Element("ActionType").Value.ParseInt(),
                            ActionParam = ItemElement.Element("ActionParam") == null ? string.Empty : ItemElement.Element("ActionParam").Value.GetQueryStr(),
                            IMG = ItemElement.Element("IMG") == null ? string.Empty : ItemElement.Element("IMG").Value,
                            ImgURL = ItemElement.Element("ImgURL") == null ? string.Empty : ItemElement.Element("ImgURL").Value,
                            actionItems = APIBasicInfo.ReturnActionItems(ItemElement)
                        }).ToList());
                    }
                    else
                        ListInfo.lItems = null;
                    // Both projections were run by ToList inside the try, so reaching this return
                    // means every row was built without an exception.
                    return ListInfo;
                }
                else
                    return null;
            }
            catch
            {
                // Any exception gives null for the whole list, including one raised by a helper
                // while building a single CItem or LItem.
                return null;
            }
        }

        /// <summary>
        /// 得到Form提交单表单类
        /// </summary>
        /// <param name="strXML"></param>
        /// <returns></returns>
        public static ActionShowInfo ReturnForm(string strXML)
        {
            // Builds a form: header text, form-level actions and one ActionShowItem per field. The
            // validation settings TextAllowEmpty, TextMaxLength, TextReg and TextRegHint are only
            // copied onto each field; nothing here checks input against them.
            ActionShowInfo ListInfo = new ActionShowInfo();
            try
            {
                if (!string.IsNullOrEmpty(strXML))
                {
                    XDocument xdoc = XDocument.Parse(strXML);
                    if (xdoc.Element("Zendenex").Element("StatusInfo") != null)
                        ListInfo.statusInfo = APIBasicInfo.ReturnStatuInfo(xdoc.Element("Zendenex").Element("StatusInfo"));
                    else
                        ListInfo.statusInfo = null;
                    ListInfo.Title = xdoc.Element("Zendenex").Element("Title") == null ? string.Empty : xdoc.Element("Zendenex").Element("Title").Value;
                    ListInfo.Comment = xdoc.Element("Zendenex").Element("Comment") == null ? string.Empty : xdoc.Element("Zendenex").Element("Comment").Value;
                    if (xdoc.Element("Zendenex").Element("ActionItems") != null)
                        ListInfo.actionItems = APIBasicInfo.ReturnActionItems(xdoc.Element("Zendenex").Element("ActionItems"));
                    else
                        ListInfo.actionItems = null;
                    if (xdoc.Descendants("Items") != null)
                    {
                        // Each Item element at any depth becomes one field, in document order. The
                        // field type comes from the upper-case TYPE tag, numeric values default to
                        // 0, and TextAllowEmpty is false unless present. ReturnSItems gets the
                        // whole field element, so what it reads is found relative to that field.
                        ListInfo.actionShowItems = new Collection<ActionShowItem>(xdoc.Descendants("Item").Select(ItemElement => new ActionShowItem()
                        {
                            ID = ItemElement.Element("ID") == null ? string.Empty : ItemElement.Element("ID").Value,
                            Description = ItemElement.Element("Description") == null ? string.Empty : ItemElement.Element("Description").Value.GetQueryStr(),
                            Hint = ItemElement.Element("Hint") == null ? string.Empty : ItemElement.Element("Hint").Value,
                            Type = ItemElement.Element("TYPE") == null ? string.Empty : ItemElement.Element("TYPE").Value,
                            DefaultValue = ItemElement.Element("DefaultValue") == null ? string.Empty : ItemElement.Element("DefaultValue").Value,
                            CataLogID = ItemElement.Element("CataLogID") == null ? 0 : ItemElement.Element("CataLogID").Value.ParseInt(),
                            AttachCataID = ItemElement.Element("AttachCataID") == null ? string.Empty : ItemElement.Element("AttachCataID").Value.GetQueryStr(),
                            TextAllowEmpty = ItemElement.Element("TextAllowEmpty") != null && ItemElement.Element("TextAllowEmpty").Value.GetQueryBool(),
                            TextMaxLength = ItemElement.Element("TextMaxLength") == null ? 0 : ItemElement.Element("TextMaxLength").Value.ParseInt(),
                            TextReg = ItemElement.Element("TextReg") == null ? string.Empty : ItemElement.Element("TextReg").Value,
                            TextRegHint = ItemElement.Element("TextRegHint") == null ? string.Empty : ItemElement.Element("TextRegHint").Value,
                            InputType = ItemElement.Element("InputType") == null ? 0 : ItemElement.Element("InputType").Value.ParseInt(),
                            sItems = APIBasicInfo.ReturnSItems(ItemElement)
                            
                        }).ToList());
                    }
                    else
                        ListInfo.actionShowItems = null;
                    return ListInfo;
                }
                else
                    return null;
            }
            catch
            {
                // A failure while building any one field discards the whole form and gives null.
                return null;
            }
        }
        /// <summary>
        /// 得到SItem对象
        /// </summary>
        /// <param name="strXML"></param>
        /// <returns></returns>
        public static SItemInfo ReturnSItemInfo(string strXML)
        {
            // Unlike ReturnForm, which passes each field element to ReturnSItems, this passes the
            // root-level Items container directly.
            SItemInfo sItemInfo = new SItemInfo();
            try
            {
                if (!string.IsNullOrEmpty(strXML))
                {
                    XDocument xdoc = XDocument.Parse(strXML);
                    if (xdoc.Element("Zendenex").Element("StatusInfo") != null)
                        sItemInfo.statusInfo = APIBasicInfo.ReturnStatuInfo(xdoc.Element("Zendenex").Element("StatusInfo"));
                    else
                        sItemInfo.statusInfo = null;
                    // With no Items child, sitems is null rather than empty, so callers must
                    // handle both cases.
                    if (xdoc.Element("Zendenex").Element("Items") != null)
                        sItemInfo.sitems = APIBasicInfo.ReturnSItems(xdoc.Element("Zendenex").Element("Items"));
                    else
                        sItemInfo.sitems = null;
                    return sItemInfo;
                }
                else
                    return null;
            }
            catch
            {
                // Malformed XML or a missing Zendenex root gives null.
                return null;
            }
        }
        /// <summary>
        /// 得到详细内容
        /// </summary>
        /// <param name="strXML"></param>
        /// <returns></returns>
        public static ContentInfo ReturnContentInfo(string strXML)
        {
            // Builds a detail page from three parts: header fields, two action lists
            // (CacheActionItems and ActionItems, each built by ReturnActionItems) and a sequence
            // of ContentItem blocks.
            ContentInfo contentInfo = new ContentInfo();
            try
            {
                if (!string.IsNullOrEmpty(strXML))
                {
                    XDocument xdoc = XDocument.Parse(strXML);
                    if (xdoc.Element("Zendenex").Element("StatusInfo") != null)
                        contentInfo.statusInfo = APIBasicInfo.ReturnStatuInfo(xdoc.Element("Zendenex").Element("StatusInfo"));
                    else
                        contentInfo.statusInfo = null;
                    if (xdoc.Element("Zendenex").Element("PageInfo") != null)
                        contentInfo.pageInfo = APIBasicInfo.ReturnPageInfo(xdoc.Element("Zendenex").Element("PageInfo"));
                    else
                        contentInfo.pageInfo = null;
                    contentInfo.Title = xdoc.Element("Zendenex").Element("Title") == null ? string.Empty : xdoc.Element("Zendenex").Element("Title").Value;
                    // CanRefresh and OptimizeMode are false when absent, because && skips
                    // GetQueryBool on a missing element.
                    contentInfo.CanRefresh = xdoc.Element("Zendenex").Element("CanRefresh") != null && xdoc.Element("Zendenex").Element("CanRefresh").Value.GetQueryBool();
                    contentInfo.CorpAddDate = xdoc.Element("Zendenex").Element("CorpAddDate") == null ? string.Empty : xdoc.Element("Zendenex").Element("CorpAddDate").Value;
                    contentInfo.CorpSource = xdoc.Element("Zendenex").Element("CorpSource") == null ? string.Empty : xdoc.Element("Zendenex").Element("CorpSource").Value;
                    contentInfo.CorpTitle = xdoc.Element("Zendenex").Element("CorpTitle") == null ? string.Empty : xdoc.Element("Zendenex").Element("CorpTitle").Value;
                    contentInfo.OptimizeMode = xdoc.Element("Zendenex").Element("OptimizeMode") != null && xdoc.Element("Zendenex").Element("OptimizeMode").Value.GetQueryBool();
                    // The OrgHtml property is fed from the OrgHTML tag. Tags are case-sensitive,
                    // so a reply must spell it exactly that way.
                    contentInfo.OrgHtml = xdoc.Element("Zendenex").Element("OrgHTML") == null ? string.Empty : xdoc.Element("Zendenex").Element("OrgHTML").Value;
                    contentInfo.RedirectURL = xdoc.Element("Zendenex").Element("RedirectURL") == null ? string.Empty : xdoc.Element("Zendenex").Element("RedirectURL").Value;
                    contentInfo.URL = xdoc.Element("Zendenex").Element("URL") == null ? string.Empty : xdoc.Element("Zendenex").Element("URL").Value;
                    if (xdoc.Element("Zendenex").Element("CacheActionItems") != null)
                        contentInfo.CacheActionItems = APIBasicInfo.ReturnActionItems(xdoc.Element("Zendenex").Element("CacheActionItems"));
                    else
                        contentInfo.CacheActionItems = null;
                    if (xdoc.Element("Zendenex").Element("ActionItems") != null)
                        contentInfo.actionItems = APIBasicInfo.ReturnActionItems(xdoc.Element("Zendenex").Element("ActionItems"));
                    else
                        contentInfo.actionItems = null;
                    if (xdoc.Descendants("Items") != null)
                    {
                        // Each Item element at any depth becomes one ContentItem, kept in document
                        // order. The block tags are upper case, such as TXT, TYPE, IMGURL, ISDIV
                        // and NAVID. TYPE defaults to 0, and ISDIV and STRONG are false unless
                        // present.
                        contentInfo.contentItems = new Collection<ContentItem>(xdoc.Descendants("Item").Select(ItemElement => new ContentItem()
                        {
                            Txt = ItemElement.Element("TXT") == null ? string.Empty : ItemElement.Element("TXT").Value,
                            Type = ItemElement.Element("TYPE") == null ? 0 : ItemElement.Element("TYPE").Value.ParseInt(),
                            URL = ItemElement.Element("URL") == null ? string.Empty : ItemElement.Element("URL").Value,
                            IMGURL = ItemElement.Element("IMGURL") == null ? string.Empty : ItemElement.Element("IMGURL").Value,
                            IsDiv = ItemElement.Element("ISDIV") != null && ItemElement.Element("ISDIV").Value.GetQueryBool(),
                            ForeColor = ItemElement.Element("FORECOLOR") == null ? string.Empty : ItemElement.Element("FORECOLOR").Value,
                            BGColor = ItemElement.Element("BGCOLOR") == null ? string.Empty : ItemElement.Element("BGCOLOR").Value,
                            Strong = ItemElement.Element("STRONG") != null && ItemElement.Element("STRONG").Value.GetQueryBool(),
                            NAVID = ItemElement.Element("NAVID") == null ? string.Empty : ItemElement.Element("NAVID").Value
                        }).ToList());
                    }
                    else
                    {
                        contentInfo.contentItems = null;
                    }
                    return contentInfo;
                }
                else
                    return null;
            }
            catch
            {
                // A failure while building any single block discards the whole page and gives
                // null.
                return null;
            }
        }
        /// <summary>
        /// 收藏的类
        /// </summary>
        /// <param name="strXML"></param>
        /// <returns></returns>
        public static ActionResultInfo ReturnActionResultInfo(string strXML)
        {
            // Reads only StatusInfo and the ActionItems list; any other children of Zendenex are
            // ignored.
            ActionResultInfo actionResultInfo = new ActionResultInfo();
            try
            {
                if (!string.IsNullOrEmpty(strXML))
                {
                    XDocument xdoc = XDocument.Parse(strXML);
                    if (xdoc.Element("Zendenex").Element("StatusInfo") != null)
                        actionResultInfo.statusInfo = APIBasicInfo.ReturnStatuInfo(xdoc.Element("Zendenex").Element("StatusInfo"));
                    else
                        actionResultInfo.statusInfo = null;
                    if (xdoc.Element("Zendenex").Element("ActionItems") != null)
                        actionResultInfo.actionItems = APIBasicInfo.ReturnActionItems(xdoc.Element("Zendenex").Element("ActionItems"));
                    else
                        actionResultInfo.actionItems = null;
                    return actionResultInfo;

                }
                else
                    return null;
            }
            catch
            {
                // Malformed XML or a missing Zendenex root gives null.
                return null;
            }
        }

        /// <summary>
        /// 短信分享类
        /// </summary>
        /// <param name="strXML"></param>
        /// <returns></returns>
        public static SmsShareInfo ReturnSmsShareInfo(string strXML)
        {
            // There is no try and no empty check here. Null input makes XDocument.Parse throw
            // ArgumentNullException, and empty or malformed text makes it throw XmlException; both
            // reach the caller.
            SmsShareInfo smsShareInfo = new SmsShareInfo();
            XDocument xdoc = XDocument.Parse(strXML);
            if (xdoc.Element("Zendenex").Element("StatusInfo") != null)
                smsShareInfo.statusInfo = APIBasicInfo.ReturnStatuInfo(xdoc.Element("Zendenex").Element("StatusInfo"));
            else
                smsShareInfo.statusInfo = null;
            // AIID and URL fall back to empty strings, so a reply carrying only StatusInfo still
            // gives an object.
            smsShareInfo.AIID = xdoc.Element("Zendenex").Element("AIID") == null ? string.Empty : xdoc.Element("Zendenex").Element("AIID").Value;
            smsShareInfo.URL = xdoc.Element("Zendenex").Element("URL") == null ? string.Empty : xdoc.Element("Zendenex").Element("URL").Value;
            return smsShareInfo;
        }
        /// <summary>
        /// 得到分享ActionItem
        /// </summary>
        /// <param name="strXML"></param>
        /// <returns></returns>
        public static ShareActionItem ReturnShareActionItem(string strXML)
        {
            // Follows the same pattern as ReturnSmsShareInfo, also without a try. ActionItem is
            // kept as its raw text, not built into an action object as ReturnZActionItem does.
            ShareActionItem shareActionItem = new ShareActionItem();
            XDocument xdoc = XDocument.Parse(strXML);
            if (xdoc.Element("Zendenex").Element("StatusInfo") != null)
                shareActionItem.statusInfo = APIBasicInfo.ReturnStatuInfo(xdoc.Element("Zendenex").Element("StatusInfo"));
            else
                shareActionItem.statusInfo = null;
            shareActionItem.SID = xdoc.Element("Zendenex").Element("SID") == null ? string.Empty : xdoc.Element("Zendenex").Element("SID").Value;
            shareActionItem.ActionItem = xdoc.Element("Zendenex").Element("ActionItem") == null ? string.Empty : xdoc.Element("Zendenex").Element("ActionItem").Value;
            return shareActionItem;
        }

        /// <summary>
        /// 得到个性化ActionItem
        /// </summary>
        /// <param name="strXML"></param>
        /// <returns></returns>
        public static ZActionItem ReturnZActionItem(string strXML)
        {
            // Builds a single action with ReturnActionItem, the singular builder, rather than the
            // list builder used elsewhere. Any failure propagates to the caller.
            ZActionItem zactionItem = new ZActionItem();
            XDocument xdoc = XDocument.Parse(strXML);
            if (xdoc.Element("Zendenex").Element("StatusInfo") != null)
                zactionItem.statusInfo = APIBasicInfo.ReturnStatuInfo(xdoc.Element("Zendenex").Element("StatusInfo"));
            else
                zactionItem.statusInfo = null;
            if (xdoc.Element("Zendenex").Element("ActionItem") != null)
                zactionItem.actionItem = APIBasicInfo.ReturnActionItem(xdoc.Element("Zendenex").Element("ActionItem"));
            else
                zactionItem.actionItem = null;
            return zactionItem;
        }

        /// <summary>
        /// 获取软件公告
        /// </summary>
        /// <param name="strXML"></param>
        /// <returns></returns>
        public static SoftNotify ReturnSoftNotify(string strXML)
        {
            // This object is returned on every path, even after a failure. Fields set before an
            // exception keep their values and later ones stay at their defaults. For example, if
            // ReturnPageInfo throws, statusInfo is filled but NewLastID and nitems are never set.
            SoftNotify SftNotify = new SoftNotify();
            try
            {
                // There is no empty check, so null or empty input throws inside Parse. The empty
                // catch then hands the caller an unfilled SoftNotify rather than null.
                XDocument xdoc = XDocument.Parse(strXML);
                if (xdoc.Element("Zendenex").Element("StatusInfo") != null)
                    SftNotify.statusInfo = APIBasicInfo.ReturnStatuInfo(xdoc.Element("Zendenex").Element("StatusInfo"));
                else
                    SftNotify.statusInfo = null;
                if (xdoc.Element("Zendenex").Element("PageInfo") != null)
                    SftNotify.pageInfo = APIBasicInfo.ReturnPageInfo(xdoc.Element("Zendenex").Element("PageInfo"));
                else
                    SftNotify.pageInfo = null;
                // NewLastID defaults to 0 when absent; otherwise its text goes through ParseInt.
                SftNotify.NewLastID = xdoc.Element("Zendenex").Element("NewLastID") == null ? 0 : xdoc.Element("Zendenex").Element("NewLastID").Value.ParseInt();
                if (xdoc.Element("Zendenex").Element("Items") != null)
                    SftNotify.nitems = APIBasicInfo.ReturnNotifyItem(xdoc.Element("Zendenex").Element("Items"));
                else
                    SftNotify.nitems = null;
            }
            catch
            {
            }
            // Callers cannot use null to detect failure here; an object with unset fields is the
            // only sign that parsing stopped.
            return SftNotify;
        }
        #endregion 接收XMl数据
    }
}
