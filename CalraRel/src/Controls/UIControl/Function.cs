/*
 * Static helpers used by the UI layer. They map application bar setting strings to a bar mode and
 * an opacity, and they flatten, copy and rebuild ActionItem objects from newline text, JSON or
 * XML. They also send a share text by SMS, compute cache expiry times, tear down or search the
 * visual tree, and watch browser URLs for shopping and payment pages. The methods keep no state of
 * their own. The JSON readers accept the link text made by the page scripts in App, with its
 * about: scheme prefix still attached.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Runtime.Serialization.Json;
using System.IO;
using System.Text;
using System.IO.IsolatedStorage;
using System.Xml.Serialization;
using Microsoft.Phone.Info;
using ZENDENEX.MODEL.Basic;
using Microsoft.Phone.Tasks;
using ZENDENEX.MODEL;
using Coding4Fun.Phone.Controls;
using System.Windows.Threading;

namespace CalraRel.Controls.UIControl
{
    public class Function
    {
        /// <summary>
        /// 根据参数返回ApplicationBarMode值
        /// </summary>
        /// <param name="mode"></param>
        /// <returns></returns>
        public static Microsoft.Phone.Shell.ApplicationBarMode ReturnApplicationBarMode(string mode)
        {
            // Matching ignores case, so "Mini" also gives Minimized. Any unknown text falls back
            // to Default, and a null mode throws on ToLower.
            switch (mode.ToLower())
            {
                case "default":
                    return Microsoft.Phone.Shell.ApplicationBarMode.Default;
                case "mini":
                    return Microsoft.Phone.Shell.ApplicationBarMode.Minimized;
                default:
                    return Microsoft.Phone.Shell.ApplicationBarMode.Default;
            }
        }

        /// <summary>
        /// 根据参数返回Applicationbar的透明度
        /// </summary>
        /// <param name="opacity"></param>
        /// <returns></returns>
        public static double ReturnApplicationOpacity(string opacity)
        {
            // Case is ignored. "half" gives 0.9, not 0.5, and any unknown text gives full opacity
            // 1, the same as "default". A null string throws on ToLower.
            switch (opacity.ToLower())
            {
                case "default":
                    return 1;
                case "half":
                    return 0.9;
                case "zero":
                    return 0;
                default:
                    return 1;
            }
        }

        /// <summary>
        /// 返回ActionItem的编码字符串
        /// </summary>
        /// <param name="actionItem"></param>
        /// <returns></returns>
        public static string ReturnEncode(ActionItem actionItem)
        {
            if (actionItem != null)
            {
                // Ten fields are joined by "\n", with ZID first and no trailing newline. This
                // order and field set differ from GetActionItemStr, which has no ActionName, so
                // text made by one method cannot be read back in the order of the other.
                return actionItem.ZID + "\n" +
                       actionItem.ActionID + "\n" +
                       actionItem.ActionType + "\n" +
                       actionItem.ActionName + "\n" +
                       actionItem.SourceID + "\n" +
                       actionItem.DefaultAction + "\n" +
                       actionItem.Description + "\n" +
                       actionItem.ActionParam + "\n" +
                       actionItem.IMG + "\n" +
                       actionItem.UIControl;
            }
            else
            {
                // A null item yields an empty string instead of throwing.
                return string.Empty;
            }
        }

        /// <summary>
        /// 通过短信发送内容
        /// </summary>
        /// <param name="shareInfo"></param>
        public static void ContentShareBySms(ZENDENEX.MODEL.SmsShareInfo shareInfo)
        {
            // The title gets whatever room is left of 140 after the 7-character frame "(与您分享：)"
            // and the URL. For example, a 40-character URL leaves 140 - 47 = 93, so a
            // 120-character title is cut to its first 93 characters. Lengths are counted in UTF-16
            // units.
            int titleRoom = 140 - ("(与您分享：)" + shareInfo.URL).Length;
            string title = shareInfo.Title;
            // Only a too long title is cut; a short title is used whole, and a URL that leaves no
            // room drops the title.
            if (titleRoom < shareInfo.Title.Length) title = shareInfo.Title.Substring(0, Math.Max(titleRoom, 0));

            SmsComposeTask sctask = new SmsComposeTask();
            // The body wraps the title in the same frame that was counted above, so a body with a
            // cut title totals exactly 140 characters, unless the URL alone already leaves no
            // room.
            sctask.Body = "(与您分享：" + title + ")" + shareInfo.URL;
            sctask.Show();
        }

        /// <summary>
        /// 根据之前actionitem和新的ActionName返回一个新的ActionItem（用于GroupCompose）
        /// </summary>
        /// <param name="actionItem"></param>
        /// <param name="actionName"></param>
        /// <returns></returns>
        public static ActionItem ReturnNewActionItem(ActionItem actionItem, string actionName)
        {
            if (actionItem != null)
            {
                // A new object is built with all fifteen fields copied and only ActionName
                // replaced, so the source item itself is not modified. A null source gives null.
                return new ActionItem
                               {
                                   ActionName = actionName,
                                   ZID = actionItem.ZID,
                                   ActionID = actionItem.ActionID,
                                   ActionParam = actionItem.ActionParam,
                                   ActionType = actionItem.ActionType,
                                   APIURL = actionItem.APIURL,
                                   CacheTime = actionItem.CacheTime,
                                   ConfirmTitle = actionItem.ConfirmTitle,
                                   DefaultAction = actionItem.DefaultAction,
                                   Description = actionItem.Description,
                                   IMG = actionItem.IMG,
                                   SourceID = actionItem.SourceID,
                                   UIBack = actionItem.UIBack,
                                   UIControl = actionItem.UIControl,
                                   UIWindow = actionItem.UIWindow
                               };
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// 判断缓存时间
        /// </summary>
        /// <param name="cacheTime"></param>
        /// <returns></returns>
        public static DateTime GetCacheTime(long cacheTime)
        {
            // cacheTime is read as seconds, so 300 gives now plus five minutes. Zero or a negative
            // value falls back to a fixed ten-minute window. The result is local time, taken from
            // DateTime.Now.
            if (cacheTime > 0)
            {
                return DateTime.Now.AddSeconds(cacheTime);
            }
            else
            {
                return DateTime.Now.AddMinutes(10);
            }
        }

        /// <summary>
        /// 将ActionItem转化为以换行分隔的字符串
        /// </summary>
        /// <param name="ai"></param>
        /// <returns></returns>
        public static string GetActionItemStr(ZENDENEX.MODEL.Basic.ActionItem ai)
        {
            // All fourteen fields are joined by "\n", ActionID first and ZID last. Unlike
            // ReturnEncode, a null item throws here instead of giving an empty string.
            return ai.ActionID + "\n" +
                     ai.ActionParam + "\n" +
                     ai.ActionType + "\n" +
                     ai.APIURL + "\n" +
                     ai.CacheTime + "\n" +
                     ai.ConfirmTitle + "\n" +
                     ai.DefaultAction + "\n" +
                     ai.Description + "\n" +
                     ai.IMG + "\n" +
                     ai.SourceID + "\n" +
                     ai.UIBack + "\n" +
                     ai.UIControl + "\n" +
                     ai.UIWindow + "\n" +
                     ai.ZID;
        }

        /// <summary>
        /// 将Json字符串反序列化为ActionItem
        /// </summary>
        /// <param name="strJson"></param>
        /// <returns></returns>
        public static ActionItem ReturnNewActionItem(string strJson)
        {
            try
            {
                DataContractJsonSerializer ds = new DataContractJsonSerializer(typeof(ActionItem));

                // This strips the about:actionitem: scheme that the page scripts in App put on
                // action links, which leaves the JSON body. Replace drops every occurrence, not
                // just a leading one. "about:actionitems:" is left alone, because its text differs
                // after "actionitem".
                using (MemoryStream memoryStream = new MemoryStream(Encoding.UTF8.GetBytes(strJson.Replace("about:actionitem:", ""))))
                {
                    return ds.ReadObject(memoryStream) as ActionItem;
                }
            }
            catch
            {
                // Any failure, including malformed JSON or a null string, is swallowed and
                // returned as null, so callers must check the result.
                return null;
            }
        }

        /// <summary>
        /// 将Json字符串反序列化为ActionItemStart
        /// </summary>
        /// <param name="strJson"></param>
        /// <returns></returns>
        public static ActionItemStart ReturnNewActionItemStart(string strJson)
        {
            try
            {
                DataContractJsonSerializer ds = new DataContractJsonSerializer(typeof(ActionItemStart));

                // This follows the same steps as the ActionItem reader but strips
                // about:actionitemstart: instead. That prefix is not affected by the other
                // reader's replacement, because its text differs after "actionitem".
                using (MemoryStream memoryStream = new MemoryStream(Encoding.UTF8.GetBytes(strJson.Replace("about:actionitemstart:", ""))))
                {
                    return ds.ReadObject(memoryStream) as ActionItemStart;
                }
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 将对象序列化为XML字符串
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static string SerializeXMLToString(object obj)
        {
            // The runtime type, not the declared one, picks the serializer, so a subclass is
            // written with its own members. A null obj throws here.
            Type currentType = obj.GetType();

            using (MemoryStream memoryStream = new MemoryStream())
            {
                XmlSerializer xmlSerializer = new XmlSerializer(currentType);
                xmlSerializer.Serialize(memoryStream, obj);

                byte[] bytearray = memoryStream.ToArray();
                // The serializer's bytes are decoded as UTF-8 into the returned string.
                return Encoding.UTF8.GetString(bytearray, 0, bytearray.Length);
            }
        }

        /// <summary>
        /// 将XML字符串反序列化为actionItem
        /// </summary>
        /// <param name="xmlString"></param>
        /// <returns></returns>
        public static ActionItem DeSerializeXML<T>(string xmlString)
        {
            using (MemoryStream memoryStream = new MemoryStream(Encoding.UTF8.GetBytes(xmlString)))
            {
                // The result is always read as an ActionItem. Unlike the JSON readers, exceptions
                // from malformed XML are not caught here.
                XmlSerializer xmlSerializer = new XmlSerializer(typeof(ActionItem));

                return xmlSerializer.Deserialize(memoryStream) as ActionItem;
            }
        }

        /// <summary>
        /// 清除UI显示集合
        /// </summary>
        /// <param name="elementCollection"></param>
        public static void RemoveUIElement(UIElementCollection elementCollection)
        {
            if (elementCollection != null)
            {
                if (elementCollection.Count > 0)
                    while (elementCollection.Count > 0)
                    {
                        // Elements are taken from the end, so removing one never shifts the index
                        // of those still waiting.
                        Int32 lastIndex = elementCollection.Count - 1;
                        UIElement uielement = elementCollection[lastIndex];

                        // Nested StackPanels are emptied depth-first before they are removed, and
                        // images have their Source cleared. Children of other panel types are only
                        // removed together with their parent.
                        if (uielement is StackPanel)
                        {
                            RemoveUIElement((uielement as StackPanel).Children);
                        }
                        else if (uielement is Image)
                        {
                            (uielement as Image).Source = null;
                        }

                        elementCollection.Remove(uielement);
                        uielement = null;

                        // A full garbage collection runs after every single removal, so the cost
                        // grows with the number of elements.
                        GC.Collect();
                    }
            }
        }

        /// <summary>
        /// 获取UIElement下面的指定子级元素集合
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="parent"></param>
        /// <returns></returns>
        public static List<T> GetVisualChildCollection<T>(object parent) where T : UIElement
        {
            List<T> visualCollection = new List<T>();
            // The public overload starts a depth-first walk that fills one shared list.
            GetVisualChildCollection(parent as DependencyObject, visualCollection);
            return visualCollection;
        }
        private static void GetVisualChildCollection<T>(DependencyObject parent, List<T> visualCollection) where T : UIElement
        {
            int count = VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < count; i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(parent, i);
                // A matching child is added and its own subtree is not searched, so a T nested
                // inside another T is not returned.
                if (child is T)
                {
                    visualCollection.Add(child as T);
                }
                else if (child != null)
                {
                    // Children that do not match are searched recursively, so results come back in
                    // depth-first order.
                    GetVisualChildCollection(child, visualCollection);
                }
            }
        }

        /// <summary>
        /// 检测Taobao/Tmall/alipay的URL
        /// （拦截Taobao/Tmall添加购物及购买操作）
        /// </summary>
        public static void CheckTabbaoUrl(string url)
        {
            // There are six patterns: item detail pages, mobile and desktop buy pages, mobile and
            // desktop add-to-cart requests, and favorites.
            List<string> reglist = new List<string>
            {
                "m\\.(taobao|tmall)\\.com/i\\d+\\.htm",//进入详细页面
                "\\.m\\.taobao\\.com/buy\\.htm",//进入购买页面(手机)
                "alipay\\.com/[a-z0-9]*/trade_pay\\.do",//进入购买页面(电脑)
                "taobao\\.com/cart/ajax.do\\?fun=add",//加入购物车 (手机)
                "taobao\\.com/[a-z/]*add_cart\\.htm",//加入购物车 (电脑)
                "taobao\\.com/favorite/[a-z]*_collection\\.htm"//加入收藏(手机/电脑)
            };

            // A cheap substring check on the three domains runs before any regex. This check is
            // case-sensitive, while the patterns ignore case, and a null url throws here.
            if (url.IndexOf(".taobao.com") != -1 || url.IndexOf(".tmall.com") != -1 || url.IndexOf(".alipay.com") != -1)
            {
                foreach (string item in reglist)
                {
                    if (System.Text.RegularExpressions.Regex.IsMatch(url, item, System.Text.RegularExpressions.RegexOptions.IgnoreCase | System.Text.RegularExpressions.RegexOptions.Multiline | System.Text.RegularExpressions.RegexOptions.ExplicitCapture))
                    {
                        // The callback runs once for each matching pattern, so a URL that matches
                        // two patterns triggers two calls with the same arguments.
                        UIControlShow.GetNetCallBack(url, 0);
                    }
                }
            }
        }
    }
}
