/*
 * Starts navigation or sharing from data fetched over the network. ReturnNewActionItem builds an
 * ActionItem from a URL string and navigates to it, or for type 2 asks the server for the item by
 * action ID. The request methods post through API and handle the XML reply in a private callback.
 * The callbacks read the page and pageFrom saved in static fields before the request. Because
 * those fields are shared, a second request started before the first reply arrives overwrites
 * them. LoadContent, GetActionItemsByZID and GetNetCallBack send nothing when NetConnection
 * reports no connection.
 */
using System.Xml.Serialization;
using ZENDENEX.API.http;
using ZENDENEX.API.objects;
using ZENDENEX.MODEL;
using ZENDENEX.FUNC;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using ZENDENEX.MODEL.Basic;
using System.Device.Location;
using Microsoft.Phone.Tasks;

namespace CalraRel.Controls.UIControl
{
    /// <summary>
    /// 动态数据显示方法集
    /// </summary>
    public class UIControlShow
    {
        #region 通过URL动态生成
        /// <summary>
        /// 动态生成
        /// </summary>
        /// <param name="url"></param>
        /// <param name="type"></param>
        public static void ReturnNewActionItem(PhoneApplicationPage page, string url, int type, int isPush,string pageFrom)
        {
            // For any type other than 0, 1 or 2, this freshly constructed item is passed to
            // PageNavigate unchanged.
            ActionItem actionItem = new ActionItem();
            switch (type)
            {
                case 0:
                    actionItem = Function.ReturnNewActionItem(url);
                    break;
                case 1:
                    // Every field is copied from the start item. DynaID is set to 0 so that
                    // PageNavigate does not rewrite the item into a content action.
                    ActionItemStart item = Function.ReturnNewActionItemStart(url);
                    actionItem.ActionID = item.ActionID;
                    actionItem.ActionName = item.ActionName;
                    actionItem.ActionParam = item.ActionParam;
                    actionItem.ActionType = item.ActionType;
                    actionItem.APIURL = item.APIURL;
                    actionItem.CacheTime = item.CacheTime;
                    actionItem.ConfirmTitle = item.ConfirmTitle;
                    actionItem.DefaultAction = item.DefaultAction;
                    actionItem.Description = item.Description;
                    actionItem.DynaID = 0;
                    actionItem.IMG = item.IMG;
                    actionItem.SourceID = item.SourceID;
                    actionItem.UIBack = item.UIBack;
                    actionItem.UIControl = item.UIControl;
                    actionItem.UIWindow = item.UIWindow;
                    actionItem.ZID = item.ZID;
                    break;
                case 2:

                    // url is parsed as an integer action ID. The server reply drives navigation,
                    // so the method returns here instead of navigating synchronously below.
                    LoadContent(page, Parse.ParseInt(url), isPush,pageFrom);
                    return;
            }
            // Only the type 0 path can produce something other than a constructed item, so this
            // check applies only to that case.
            if (actionItem != null) PageNavigation.PageNavigate(page, actionItem,pageFrom);
        }
        #region 动态生成
        /// <summary>
        /// 动态生成
        /// </summary>
        /// <param name="actionID"></param>
        /// <param name="isPush"></param>
        public static void LoadContent(PhoneApplicationPage page, int actionID, int isPush, string pageFrom)
        {
            // Saved in static fields because the API callback receives only the XML string.
            // GetActionItemByActionID reads them when the reply arrives.
            _page = page;
            actionIDPageFrom = pageFrom;
            // Without a connection no request is sent, nothing navigates, and no message is shown.
            if (NetConnection.HaveConnection())
            {
                new API()
                {
                    Url = URLList.GetActionItemByActionID(actionID, isPush),
                    APIDelegateProperty = new API.APIDelegate(GetActionItemByActionID)
                }.PostFile();
            }

        }
        /// <summary>
        /// Navigates only when the reply is non-empty, parses into a ZActionItem with a true
        /// status, and contains an actionItem. Any other reply is dropped silently.
        /// </summary>
        private static void GetActionItemByActionID(string strXML)
        {
            if (!string.IsNullOrEmpty(strXML))
            {
                ZActionItem item = LoadXML.ReturnZActionItem(strXML);
                if (item != null && item.statusInfo != null && item.statusInfo.Status)
                {
                    if (item.actionItem != null)
                    {
                        PageNavigation.PageNavigate(_page, item.actionItem,actionIDPageFrom);
                    }
                }
            }
        }
        #endregion
        #endregion
        #region 短息分享
        /// <summary>
        /// 短信分享
        /// </summary>
        /// <param name="actionItem"></param>
        /// <param name="title"></param>
        public static void SmsShare(ActionItem actionItem, string title)
        {
            // Kept in a static field so SMSShare can set it on the parsed reply before passing the
            // reply to Function.ContentShareBySms.
            smsTitle = title;
            new API()
            {
                // Unlike the other requests, this one is sent without checking NetConnection
                // first.
                Url = URLList.SMSShare(Function.ReturnEncode(actionItem),smsTitle),
                APIDelegateProperty = new API.APIDelegate(SMSShare)
            }.PostFile();
        }
        private static string smsTitle = string.Empty;
        private static void SMSShare(string strXML)
        {
            if (!string.IsNullOrEmpty(strXML))
            {
                SmsShareInfo item = LoadXML.ReturnSmsShareInfo(strXML);
                if (item != null && item.statusInfo != null && item.statusInfo.Status) 
                {
                    item.Title = smsTitle;
                    Function.ContentShareBySms(item);
                }
            }
        }
        #endregion
        #region 通过ZID添加到应用栏的快捷操作
        /// <summary>
        /// 通过ZID添加到应用栏的快捷操作
        /// </summary>
        /// <param name="zid"></param>
        /// <param name="isPush"></param>
        public static void GetActionItemsByZID(PhoneApplicationPage page,int zid,int isPush,string pageFrom)
        {
            _page = page;
            zidPageFrom = pageFrom;
            if (NetConnection.HaveConnection())
            {
                new API()
                {
                    Url = URLList.ActionItemsByZID(zid, isPush),
                    APIDelegateProperty = new API.APIDelegate(GetActionItemsByZID)
                }.PostFile();
            }
        }
        /// <summary>
        /// Passes the parsed Item to ActionNavigate, which opens ZIDShow for several actions or
        /// navigates directly for one. The null check matters because ActionNavigate reads
        /// ationItems.Count.
        /// </summary>
        private static void GetActionItemsByZID(string strXML)
        {
            if (!string.IsNullOrEmpty(strXML))
            {
                Item item=LoadXML.ReturnItemInfo(strXML);
                if (item != null && item.statusInfo != null && item.statusInfo.Status)
                {
                    if (item.ationItems != null)
                    {
                        PageNavigation.ActionNavigate(_page,item,zidPageFrom);
                    }
                }
            }
        }
        #endregion
        #region 广告网络回调
        /// <summary>
        /// 执行广告网络回调
        /// </summary>
        /// <param name="url"></param>
        /// <param name="showDesc"></param>
        public static void GetNetCallBack(string url, int showDesc)
        {
            if (NetConnection.HaveConnection())
            {
                // The SCID and SoftID resources are read as integers and zero-padded to eight
                // digits, so 1234 becomes "00001234". These two strings are the key arguments to
                // Encrypt.EncryptAES.
                string key= string.Format("{0:D8}", StringFun.GetQueryInt(App.Current.Resources["SCID"]));
                string secretKey = string.Format("{0:D8}", StringFun.GetQueryInt(App.Current.Resources["SoftID"]));
                // The encrypted URL is URL-encoded so that any characters in it survive as a query
                // value in the request.
                string code = System.Net.HttpUtility.UrlEncode(Encrypt.EncryptAES(url, key, secretKey));
                new API()
                {
                    Url = URLList.NetCallBack(code, showDesc,"aes"),
                    APIDelegateProperty = new API.APIDelegate(GetNetCallBack)
                }.PostFile();
            }
        }
        /// <summary>
        /// The reply is not read.
        /// </summary>
        private static void GetNetCallBack(string strXML)
        {
        }
        #endregion
        #region 定义变量
        /// <summary>
        /// This is an instance field, while every method of the class is static, so it is evaluated
        /// only if UIControlShow is instantiated.
        /// </summary>
        PhoneApplicationFrame mainFrame = (Application.Current.RootVisual as PhoneApplicationFrame); 
        /// <summary>
        /// Paired with LoadContent and its callback. zidPageFrom serves GetActionItemsByZID in the
        /// same way.
        /// </summary>
        private static string actionIDPageFrom;
        private static string zidPageFrom;
        /// <summary>
        /// Shared by both request paths, so whichever request was started last decides the page
        /// that navigates.
        /// </summary>
        private static PhoneApplicationPage _page;
        #endregion
    }
}
