/*
 * Converts parts of an API's XML response into model objects: a status block, a paging block, a
 * list of action items and a list of text/value items. Each method takes an element the caller has
 * already located and returns null when that element is null. A missing child element becomes an
 * empty string, zero or false instead of causing an error. The list methods search all
 * descendants, so matching elements at any depth below the given element are collected in document
 * order.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml.Linq;
using ZENDENEX.FUNC;
using ZENDENEX.MODEL.Basic;

namespace ZENDENEX.API
{
    /// <summary>
    /// API基本信息类
    /// </summary>
    public class APIBasicInfo
    {
        /// <summary>
        /// 状态信息XML转换成本地化对象
        /// </summary>
        public static StatusInfo ReturnStatuInfo(XElement element)
        {
            // A null element gives a null result rather than an empty StatusInfo, so callers must
            // test the result before reading its fields.
            if (element != null)
            {
                // Each child is looked up by name, and an absent one leaves the string fields
                // empty. Status is true only when the Status child exists and GetQueryBool returns
                // true for its text, so a response with no Status child reads as unsuccessful.
                return new StatusInfo
                {
                    ErrorDetailCode = element.Element("ErrorDetailCode") == null ? string.Empty : element.Element("ErrorDetailCode").Value,
                    ReturnCode = element.Element("ReturnCode") == null ? string.Empty : element.Element("ReturnCode").Value,
                    Status = element.Element("Status") != null && element.Element("Status").Value.GetQueryBool(),
                    Version = element.Element("Version") == null ? string.Empty : element.Element("Version").Value
                };
            }
            return null;
        }

        /// <summary>
        /// 翻页信息XML转换成本地化对象
        /// </summary>
        public static PageInfo ReturnPageInfo(XElement element)
        {
            // Each paging field is parsed with GetQueryInt only when its child exists. For
            // example, <Page><CurrentPage>2</CurrentPage></Page> parses only CurrentPage, and
            // PageSize, TotalCounts and TotalPages stay 0.
            if (element != null)
            {
                return new PageInfo
                {
                    CurrentPage = element.Element("CurrentPage") == null ? 0 : element.Element("CurrentPage").Value.GetQueryInt(),
                    PageSize = element.Element("PageSize") == null ? 0 : element.Element("PageSize").Value.GetQueryInt(),
                    TotalCounts = element.Element("TotalCounts") == null ? 0 : element.Element("TotalCounts").Value.GetQueryInt(),
                    TotalPages = element.Element("TotalPages") == null ? 0 : element.Element("TotalPages").Value.GetQueryInt()
                };
            }
            return null;
        }

        /// <summary>
        /// 获取功能菜单列表
        /// </summary>
        public static Collection<ActionItem> ReturnActionItems(XElement element)
        {
            // A null element and a conversion that throws both return null. An element with no
            // ActionItem descendants gives an empty collection rather than null.
            if (element != null)
            {
                try
                {
                    // Descendants walks the whole subtree, so ActionItem elements nested at any
                    // depth are included, in document order. ToList runs the projection here,
                    // inside the try, so a NullReferenceException raised while building any item
                    // is caught below and does not surface later when the collection is
                    // enumerated.
                    return new Collection<ActionItem>
                                       (
                                           element.Descendants("ActionItem").Select
                                           (
                                               actionItem => new ActionItem
                                               {
                                                   ActionID = actionItem.Element("ActionID") == null ? 0 : Parse.ParseInt(actionItem.Element("ActionID").Value),
                                                   ActionType = actionItem.Element("ActionType") == null ? 0 : Parse.ParseInt(actionItem.Element("ActionType").Value),
                                                   ActionName = actionItem.Element("ActionName") == null ? string.Empty : actionItem.Element("ActionName").Value,
                                                   ZID = actionItem.Element("ZID") == null ? 0 : Parse.ParseInt(actionItem.Element("ZID").Value),
                                                   SourceID = actionItem.Element("SourceID") == null ? string.Empty : actionItem.Element("SourceID").Value,
                                                   DefaultAction = actionItem.Element("DefaultAction") != null && Parse.ParseBool(actionItem.Element("DefaultAction").Value),
                                                   Description = actionItem.Element("Description") == null ? string.Empty : actionItem.Element("Description").Value,
                                                   ActionParam = actionItem.Element("ActionParam") == null ? string.Empty : actionItem.Element("ActionParam").Value,
                                                   IMG = actionItem.Element("IMG") == null ? string.Empty : actionItem.Element("IMG").Value,
                                                   UIControl = actionItem.Element("UIControl") == null ? 0 : Parse.ParseInt(actionItem.Element("UIControl").Value),
                                                   UIWindow = actionItem.Element("UIWindow") != null && Parse.ParseBool(actionItem.Element("UIWindow").Value),
                                                   UIBack = actionItem.Element("UIBack") != null && Parse.ParseBool(actionItem.Element("UIBack").Value),
                                                   CacheTime = actionItem.Element("CacheTime") == null ? 0 : Parse.ParseInt(actionItem.Element("CacheTime").Value),
                                                   ConfirmTitle = actionItem.Element("ConfirmTitle") == null ? string.Empty : actionItem.Element("ConfirmTitle").Value,
                                                   APIURL = actionItem.Element("APIURL") == null ? string.Empty : actionItem.Element("APIURL").Value
                                               }
                                           ).ToList()
                                       );
                }
                catch (System.NullReferenceException)
                {
                    // One failing item discards the whole list: the caller gets null, not the
                    // items converted before the failure.
                    return null;
                }
            }
            return null;
        }

        /// <summary>
        /// 获取SItem 列表
        /// </summary>
        public static Collection<SItem> ReturnSItems(XElement element)
        {
            if (element != null)
            {
                try
                {
                    // SItem elements are tried first, and their Text and Value children become the
                    // item's fields, with empty strings where a child is missing.
                    var collection = new Collection<SItem>
                                                      (
                                                          element.Descendants("SItem").Select
                                                          (
                                                              actionItem => new SItem
                                                              {
                                                                  Text = actionItem.Element("Text") == null ? string.Empty : actionItem.Element("Text").Value,
                                                                  Value = actionItem.Element("Value") == null ? string.Empty : actionItem.Element("Value").Value
                                                              }
                                                          ).ToList()
                                                      );
                    // Item elements are read only when no SItem element exists below the element,
                    // and if both names occur the Item elements are ignored. For example,
                    // <List><Item><Text>A</Text><Value>1</Value></Item></List> yields one SItem
                    // with Text "A" and Value "1".
                    if (collection == null || collection.Count == 0)
                    {
                        collection = new Collection<SItem>
                                                      (
                                                          element.Descendants("Item").Select
                                                          (
                                                              actionItem => new SItem
                                                              {
                                                                  Text = actionItem.Element("Text") == null ? string.Empty : actionItem.Element("Text").Value,
                                                                  Value = actionItem.Element("Value") == null ? string.Empty : actionItem.Element("Value").Value
                                                              }
                                                          ).ToList()
                                                      );
                    }
                    // An element with neither SItem nor Item descendants returns an empty
                    // collection, not null.
                    return collection;
                }
                catch (System.NullReferenceException)
                {
                    // A NullReferenceException in either pass yields null for the whole list, as
                    // in ReturnActionItems.
                    return null;
                }
            }
            return null;
        }
    }
}
