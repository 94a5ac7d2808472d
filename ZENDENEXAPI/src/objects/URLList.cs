/*
 * Builds the request URLs for the content service as plain strings; nothing is sent from here.
 * Most methods join the API root stored under APIHeadKey, an endpoint path, their own query
 * values, often the stored EncryptUserInfo value, the stored extra parameters under URLParamsKey,
 * and a trailing time value. NotificationSet passes RegisterNotificationURL's result to API.
 * ImageDown and NetCallBack start from a fixed host instead of the stored root.
 */
using System;
using System.Collections.Generic;
using System.Net;
using ZENDENEX.MODEL.Basic;

namespace ZENDENEX.API.objects
{
    /// <summary>
    /// 功能描述:请求API的URL列表类
    /// </summary>
    public static class URLList
    {
        /// <summary>
        /// These two objects are shared by every method here. Settings are not cached in this
        /// class, so each call reads them again.
        /// </summary>
        private static IsolatedStorage isolatedStorage = new IsolatedStorage();
        private static StorageKey storageKey = new StorageKey();

        /// <summary>
        /// 用户登录URL
        /// </summary>
        /// <param name="loginParams">参数部分</param>
        /// <returns>请求对应API的URL</returns>
        public static string UserLoginURL(string loginParams)
        {
            // time takes DateTime.Now.Millisecond, only the 0 to 999 millisecond part of the
            // clock, with no padding: at 45 ms past the second it gives time=45. loginParams is
            // inserted as given, and the stored URLParamsKey text is joined on with no separator
            // added.
            return isolatedStorage.ReadIsolatedStorageSetting(storageKey.APIHeadKey) + @"/passport/UserLogin.ashx?"
                   + loginParams + isolatedStorage.ReadIsolatedStorageSetting(storageKey.URLParamsKey) + "&time=" + DateTime.Now.Millisecond;
        }

        /// <summary>
        /// 用户注册URL
        /// </summary>
        /// <param name="registerParams">用户注册参数</param>
        /// <returns>请求对应API的URL</returns>
        public static string UserRegURL(string registerParams)
        {
            // Same layout as UserLoginURL: the caller's text is inserted as given right after the
            // '?', followed by the stored parameters and the time value.
            return isolatedStorage.ReadIsolatedStorageSetting(storageKey.APIHeadKey) + @"/passport/UserReg.ashx?" + registerParams + isolatedStorage.ReadIsolatedStorageSetting(storageKey.URLParamsKey) + "&time=" + DateTime.Now.Millisecond;
        }
        
        /// <summary>
        /// 快速注册URL
        /// </summary>
        /// <returns>请求对应API的URL</returns>
        public static string UserRegAutoURL()
        {
            // No caller parameters, so the stored URLParamsKey text follows the '?' directly.
            return isolatedStorage.ReadIsolatedStorageSetting(storageKey.APIHeadKey) + @"/passport/UserRegAuto.ashx?" + isolatedStorage.ReadIsolatedStorageSetting(storageKey.URLParamsKey) + "&time=" + DateTime.Now.Millisecond;
        }

        /// <summary>
        /// 用户资料修改URL(密码)
        /// </summary>
        /// <param name="actionParams">操作参数部分  包含密码 邮箱 手机</param>
        /// <returns>请求对应API的URL</returns>
        public static string UserPswEditURL(string actionParams)
        {
            // The caller's text comes first, then the stored EncryptUserInfo value without
            // encoding, then the stored parameters. Only the path differs from UserNameEditURL.
            return isolatedStorage.ReadIsolatedStorageSetting(storageKey.APIHeadKey) + @"/passport/UserPswEdit.ashx?" + actionParams + "&EncryptUserInfo="
                    + isolatedStorage.ReadIsolatedStorageSetting(storageKey.EncryptUserInfoKey) + isolatedStorage.ReadIsolatedStorageSetting(storageKey.URLParamsKey) + "&time=" + DateTime.Now.Millisecond;
        }

        /// <summary>
        /// 用户资料修改URL(昵称)
        /// </summary>
        /// <param name="actionParams">操作参数部分  昵称</param>
        /// <returns>请求对应API的URL</returns>
        public static string UserNameEditURL(string actionParams)
        {
            // Same layout as UserPswEditURL, built for the nickname endpoint.
            return isolatedStorage.ReadIsolatedStorageSetting(storageKey.APIHeadKey) + @"/passport/UserNameEdit.ashx?" + actionParams + "&EncryptUserInfo="
                    + isolatedStorage.ReadIsolatedStorageSetting(storageKey.EncryptUserInfoKey) + isolatedStorage.ReadIsolatedStorageSetting(storageKey.URLParamsKey) + "&time=" + DateTime.Now.Millisecond;
        }

        /// <summary>
        /// 栏目列表URL
        /// </summary>
        /// <param name="getAll">是否获取所有栏目 1 获取所有 0 不获取所有 只获取我订阅的</param>
        /// <param name="zid">栏目GUID zid>0 获取栏目下的子栏目 zid=0 获取所有顶级栏目</param>
        /// <param name="orgSort">是否获取通用排序 1 通用排序 0 私有排序</param>
        /// <param name="uiControl">自定义控件ID</param>
        /// <returns>请求对应API的URL</returns>
        public static string ChannelListURL(int getAll, int zid, int orgSort,
                                            int uiControl, System.Collections.ObjectModel.Collection<ActionItem> menuActionItems)
        {
            // Every value is written as a plain integer, so ChannelListURL(1, 0, 1, 5, items)
            // gives ZIDList.ashx?GetAll=1&ZID=0&OrgSort=1&UIControl=5&EncryptUserInfo=...,
            // followed by the stored parameters and the time value.
            return isolatedStorage.ReadIsolatedStorageSetting(storageKey.APIHeadKey) + @"/content/ZIDList.ashx?GetAll=" + getAll + "&ZID=" + zid
                         + "&OrgSort=" + orgSort + "&UIControl=" + uiControl + "&EncryptUserInfo=" + isolatedStorage.ReadIsolatedStorageSetting(storageKey.EncryptUserInfoKey)
                         + isolatedStorage.ReadIsolatedStorageSetting(storageKey.URLParamsKey) + "&time=" + DateTime.Now.Millisecond;
        }

        /// <summary>
        /// 依据zid返回栏目道中显示的actionItem
        /// </summary>
        /// <param name="zid">栏目zid</param>
        /// <param name="isPush">是否为消息推送:是 1;否 0</param>
        /// <returns></returns>
        public static string ActionItemsByZID(int zid, int isPush)
        {
            // isPush is written after the stored parameters, not next to ZID;
            // GetActionItemByActionID uses the same order.
            return isolatedStorage.ReadIsolatedStorageSetting(storageKey.APIHeadKey) + @"/content/ZIDItems.ashx?ZID=" + zid
                + "&EncryptUserInfo=" + isolatedStorage.ReadIsolatedStorageSetting(storageKey.EncryptUserInfoKey) + isolatedStorage.ReadIsolatedStorageSetting(storageKey.URLParamsKey) + "&isPush=" + isPush + "&time=" + DateTime.Now.Millisecond;
        }

        /// <summary>
        /// 栏目加入URL
        /// </summary>
        /// <param name="zid">要添加的栏目id</param>
        /// <param name="beforeZID">插入到zid指定的栏目之前</param>
        /// <param name="afterZID">插入到afterZID指定的栏目之后</param>
        /// <returns></returns>
        public static string ChannelAddURL(int zid, int beforeZID, int afterZID)
        {
            // The query order is the reverse of the parameter order: ChannelAddURL(7, 3, 9) gives
            // AfterZID=9&BeforeZID=3&ZID=7.
            return isolatedStorage.ReadIsolatedStorageSetting(storageKey.APIHeadKey) + @"/content/ZIDAdd.ashx?AfterZID="
                   + afterZID + "&BeforeZID=" + beforeZID + "&ZID=" + zid + "&EncryptUserInfo=" + isolatedStorage.ReadIsolatedStorageSetting(storageKey.EncryptUserInfoKey)
                     + isolatedStorage.ReadIsolatedStorageSetting(storageKey.URLParamsKey) + "&time=" + DateTime.Now.Millisecond;
        }

        /// <summary>
        /// 栏目去除URL
        /// </summary>
        /// <param name="zid">要去除订阅的栏目的GUID</param>
        /// <returns></returns>
        public static string ChannelDelURL(int zid)
        {
            // Only ZID and the stored user value are sent to the delete endpoint.
            return isolatedStorage.ReadIsolatedStorageSetting(storageKey.APIHeadKey) + @"/content/ZIDDEL.ashx?ZID=" + zid
                         + "&EncryptUserInfo=" + isolatedStorage.ReadIsolatedStorageSetting(storageKey.EncryptUserInfoKey) + isolatedStorage.ReadIsolatedStorageSetting(storageKey.URLParamsKey) + "&time=" + DateTime.Now.Millisecond;
        }

        /// <summary>
        /// 指定的ActionID的列表信息URL
        /// </summary>
        /// <param name="actionID">指定的ActionID</param>
        /// <param name="sourceID">SourceID</param>
        /// <param name="actionParam">列表参数部分</param>
        /// <param name="currentPage">当前页</param>
        /// <returns></returns>
        public static string ListURL(long actionID, string sourceID, int zid, int picWidth, string actionParam, int currentPage)
        {
            // actionParam is joined straight onto the PicWidth value, so it has to supply its own
            // '&'. For example, ListURL(12, "s", 4, 200, "&k=v", 2) gives
            // ActionID=12&SourceID=s&ZID=4&PicWidth=200&k=v&CurrentPage=2. sourceID is not
            // encoded.
            return isolatedStorage.ReadIsolatedStorageSetting(storageKey.APIHeadKey) + @"/content/List.ashx?ActionID="
                 + actionID + "&SourceID=" + sourceID + "&ZID=" + zid + "&PicWidth=" + picWidth + actionParam + "&CurrentPage=" + currentPage
                + "&EncryptUserInfo=" + isolatedStorage.ReadIsolatedStorageSetting(storageKey.EncryptUserInfoKey)
                         + isolatedStorage.ReadIsolatedStorageSetting(storageKey.URLParamsKey) + "&time=" + DateTime.Now.Millisecond;
        }

        /// <summary>
        /// 对应内容URL
        /// </summary>
        /// <param name="zid">栏目ZID</param>
        /// <param name="actionID">指定的ActionID</param>
        /// <param name="sourceID">SourceID</param>
        /// <param name="actionParam">列表参数部分</param>
        /// <param name="refresh">是否刷新(先读缓存，缓存过期再从远程读取)[1 刷新;0 不刷新]</param>
        /// <param name="nav">是否指向生成内容</param>
        /// <param name="noOptimize"> 是否不进行优化直接读取WAP原页面</param>
        /// <param name="picWidth">最大缩略图宽度</param>
        /// <returns>该url下将返回XML格式</returns>
        public static string ShowURL(int zid, long actionID, string sourceID, string actionParam, int refresh,
                                     int nav, int noOptimize, int picWidth)
        {
            // PageSize is fixed at 99999999 in every URL this builds. actionParam follows SourceID
            // directly with no separator added.
            return isolatedStorage.ReadIsolatedStorageSetting(storageKey.APIHeadKey) + @"/content/Show.ashx?ZID="
                + zid + "&actionID=" + actionID + "&SourceID=" + sourceID + actionParam + "&Refresh=" + refresh + "&PageSize=99999999&Nav="
                + nav + "&NoOptimize=" + noOptimize + "&PicWidth=" + picWidth + "&EncryptUserInfo=" + isolatedStorage.ReadIsolatedStorageSetting(storageKey.EncryptUserInfoKey) + isolatedStorage.ReadIsolatedStorageSetting(storageKey.URLParamsKey) + "&time=" + DateTime.Now.Millisecond;
        }

        /// <summary>
        /// 获取wap2.0html页面URL
        /// </summary>
        /// <param name="u">url地址</param>
        /// <param name="sTxt">目标文字</param>
        /// <param name="sPos">起始相对位置</param>
        /// <param name="refresh">是否刷新 1 刷新 0 不刷新</param>
        /// <param name="nav">是否为内部导航请求</param>
        /// <param name="noOptimize">是否不进行优化 1 不进行优化 0 进行优化</param>
        public static string HtmlShowURL(string u, string sTxt, int sPos, int refresh, int nav, int noOptimize)
        {
            // u and sTxt are URL-encoded, so an '&' or '=' inside them stays part of their value.
            return isolatedStorage.ReadIsolatedStorageSetting(storageKey.APIHeadKey) + @"/utility/HtmlShow.ashx?u=" + HttpUtility.UrlEncode(u) + "&STxt="
                + HttpUtility.UrlEncode(sTxt) + "&SPos=" + sPos + "&Refresh=" + refresh + "&EncryptUserInfo=" + isolatedStorage.ReadIsolatedStorageSetting(storageKey.EncryptUserInfoKey) + "&PageSize=99999999&Nav="
                + nav + "&NoOptimize=" + noOptimize + isolatedStorage.ReadIsolatedStorageSetting(storageKey.URLParamsKey) + "&time=" + DateTime.Now.Millisecond;
        }

        /// <summary>
        /// Builds the ImageShow.ashx address. Unlike HtmlShowURL, it sends no Nav or PageSize
        /// values.
        /// </summary>
        public static string ImageShowURL(string u, int refresh, int limitWidth,string imageType, int showOrg)
        {
            // u is URL-encoded and imageType goes in unencoded; refresh, limitWidth and showOrg are
            // written as plain integers.
            return isolatedStorage.ReadIsolatedStorageSetting(storageKey.APIHeadKey) + @"/utility/ImageShow.ashx?u=" + HttpUtility.UrlEncode(u) + "&refresh=" + refresh + "&LimitWidth=" + limitWidth + "&ImageType=" + imageType +
                "&showOrg=" + showOrg + "&EncryptUserInfo=" + isolatedStorage.ReadIsolatedStorageSetting(storageKey.EncryptUserInfoKey) + isolatedStorage.ReadIsolatedStorageSetting(storageKey.URLParamsKey) + "&time=" + DateTime.Now.Millisecond;
        }

        /// <summary>
        /// 获取分类信息URL
        /// </summary>
        /// <param name="zid">栏目id</param>
        /// <param name="actionID">actionID</param>
        /// <param name="sourceID">SourceID</param>
        /// <param name="actionParam">actionID</param>
        /// <returns></returns>
        public static string actionShowURL(int zid, long actionID, string sourceID, string actionParam)
        {
            // actionParam is placed after the EncryptUserInfo value and before the stored
            // parameters. It has to start with its own '&'.
            return isolatedStorage.ReadIsolatedStorageSetting(storageKey.APIHeadKey) + @"/action/Show.ashx?ZID=" + zid
                + "&ActionID=" + actionID + "&SourceID=" + sourceID + "&EncryptUserInfo=" + isolatedStorage.ReadIsolatedStorageSetting(storageKey.EncryptUserInfoKey)
                         + actionParam + isolatedStorage.ReadIsolatedStorageSetting(storageKey.URLParamsKey) + "&time=" + DateTime.Now.Millisecond;
        }

        /// <summary>
        /// 分类动作URL
        /// </summary>
        /// <param name="cataLogID">分类ID</param>
        /// <param name="cataValue">分类结点Value</param>
        /// <param name="actionID">actionID</param>
        /// <param name="sourceID">SourceID</param>
        /// <param name="zid">栏目id</param>
        /// <returns></returns>
        public static string actionCatalogURL(int cataLogID, int cataValue, long actionID, string sourceID, int zid)
        {
            // Every value except sourceID is numeric and written as is, in the order ZID,
            // ActionID, SourceID, CataLogID, CataValue.
            return isolatedStorage.ReadIsolatedStorageSetting(storageKey.APIHeadKey) + @"/action/Catalog.ashx?ZID=" + zid + "&ActionID="
                + actionID + "&SourceID=" + sourceID + "&CataLogID=" + cataLogID + "&CataValue=" + cataValue + "&EncryptUserInfo=" + isolatedStorage.ReadIsolatedStorageSetting(storageKey.EncryptUserInfoKey) + isolatedStorage.ReadIsolatedStorageSetting(storageKey.URLParamsKey) + "&time=" + DateTime.Now.Millisecond;
        }

        /// <summary>
        /// 查询动作URL
        /// </summary>
        /// <param name="actionID">actionID</param>
        /// <param name="sourceID">SourceID</param>
        /// <param name="zid">栏目id</param>
        /// <param name="actionParam">actionID</param>
        /// <returns></returns>
        public static string actionResultURL(int zid, long actionID, string sourceID, string actionParam)
        {
            // Same layout as actionShowURL, but it targets the Result endpoint.
            return isolatedStorage.ReadIsolatedStorageSetting(storageKey.APIHeadKey) + @"/action/Result.ashx?&ZID=" + zid + "&ActionID="
                + actionID + "&SourceID=" + sourceID + "&EncryptUserInfo=" + isolatedStorage.ReadIsolatedStorageSetting(storageKey.EncryptUserInfoKey)
                         + actionParam + isolatedStorage.ReadIsolatedStorageSetting(storageKey.URLParamsKey) + "&time=" + DateTime.Now.Millisecond;
        }

        /// <summary>
        /// 消息列表URL
        /// </summary>
        /// <param name="lastId">上次访问id  首次 0</param>
        /// <returns></returns>
        public static string NotifyURL(int lastID)
        {
            // lastID is written as a plain integer; the parameter's documentation gives 0 for a
            // first request.
            return isolatedStorage.ReadIsolatedStorageSetting(storageKey.APIHeadKey) + @"/utility/Notify.ashx?LastID="
                + lastID + "&EncryptUserInfo=" + isolatedStorage.ReadIsolatedStorageSetting(storageKey.EncryptUserInfoKey) + isolatedStorage.ReadIsolatedStorageSetting(storageKey.URLParamsKey) + "&time=" + DateTime.Now.Millisecond;
        }

        /// <summary>
        /// 取回对应dz用户名称URL
        /// </summary>
        /// <param name="zid">栏目id</param>
        /// <param name="sourceID">SourceID</param>
        /// <returns></returns>
        public static string DZUserURL(int zid, string sourceID)
        {
            // Sends ZID and an unencoded SourceID along with the stored user value.
            return isolatedStorage.ReadIsolatedStorageSetting(storageKey.APIHeadKey) + @"/dz/DZUser.ashx?ZID="
                    + zid + "&SourceID=" + sourceID + "&EncryptUserInfo=" + isolatedStorage.ReadIsolatedStorageSetting(storageKey.EncryptUserInfoKey) + isolatedStorage.ReadIsolatedStorageSetting(storageKey.URLParamsKey) + "&time=" + DateTime.Now.Millisecond;
        }

        /// <summary>
        /// 绑定微软云推送URL
        /// </summary>
        /// <param name="token"></param>
        /// <returns></returns>
        public static string RegisterNotificationURL(string token)
        {
            // The token is URL-encoded, so the ':' and '/' characters in a channel URI are escaped
            // and stay within the TOKEN value.
            return isolatedStorage.ReadIsolatedStorageSetting(storageKey.APIHeadKey) + @"/apns/Bind.ashx?TOKEN="
                + HttpUtility.UrlEncode(token) + "&EncryptUserInfo=" + isolatedStorage.ReadIsolatedStorageSetting(storageKey.EncryptUserInfoKey) + isolatedStorage.ReadIsolatedStorageSetting(storageKey.URLParamsKey) + "&time=" + DateTime.Now.Millisecond;
        }

        /// <summary>
        /// 短信分享
        /// </summary>
        /// <param name="actionStr"></param>
        /// <param name="title"></param>
        /// <returns></returns>
        public static string SMSShare(string actionStr, string title)
        {
            // Both the action text and the title are URL-encoded, so spaces or '&' in a title do
            // not split the query.
            return isolatedStorage.ReadIsolatedStorageSetting(storageKey.APIHeadKey) + @"/content/Share2AIID.ashx?ActionItem="
                + HttpUtility.UrlEncode(actionStr) + "&Title=" + HttpUtility.UrlEncode(title) + "&EncryptUserInfo=" + isolatedStorage.ReadIsolatedStorageSetting(storageKey.EncryptUserInfoKey) + isolatedStorage.ReadIsolatedStorageSetting(storageKey.URLParamsKey) + "&time=" + DateTime.Now.Millisecond;
        }

        public static string ShareActionItem(string aiid)
        {
            // aiid is inserted without encoding.
            return isolatedStorage.ReadIsolatedStorageSetting(storageKey.APIHeadKey) + @"/content/Share2ActionItem.ashx?AIID=" +
                   aiid + "&EncryptUserInfo=" + isolatedStorage.ReadIsolatedStorageSetting(storageKey.EncryptUserInfoKey) + isolatedStorage.ReadIsolatedStorageSetting(storageKey.URLParamsKey) + "&time=" + DateTime.Now.Millisecond;
        }

        public static string GetActionItemByActionID( long actionID, int isPush)
        {
            // actionID goes into the query under the name ID, and isPush follows the stored
            // parameters, as in ActionItemsByZID.
            return isolatedStorage.ReadIsolatedStorageSetting(storageKey.APIHeadKey) +
                   @"/content/ZActionItem.ashx?ID=" + actionID + "&EncryptUserInfo=" +
                   isolatedStorage.ReadIsolatedStorageSetting(storageKey.EncryptUserInfoKey) + isolatedStorage.ReadIsolatedStorageSetting(storageKey.URLParamsKey) + "&isPush=" + isPush + "&time=" + DateTime.Now.Millisecond;
        }

        /// <summary>
        /// 二进制代码下载
        /// </summary>
        /// <param name="imageName"></param>
        /// <param name="imageType"></param>
        public static string ImageDown(string imageName, string imageType)
        {
            // Reads no stored settings and adds no time value, so the same inputs always give the
            // same URL. Neither input is encoded.
            return "http://api.contentservice.example/utility/imagedown.ashx?p=" + imageName + "&e=" + imageType;
        }

        public static string NetCallBack(string u,int showDes,string EncryptType)
        {
            // Starts from a fixed host, not the stored API root, but still adds the stored user
            // value and parameters; u is inserted without encoding.
            return @"http://api.contentservice.example/utility/NetCallBack.xml?U=" + u +
                "&ShowDes=" + showDes + "&EncryptType=" + EncryptType + "&EncryptUserInfo=" + isolatedStorage.ReadIsolatedStorageSetting(storageKey.EncryptUserInfoKey) + isolatedStorage.ReadIsolatedStorageSetting(storageKey.URLParamsKey) + "&time=" + DateTime.Now.Millisecond;
        }
    }
}
