/*
 * Picks an icon path under /Themes/BarIcon for a free-text action caption, and gives an image
 * width for a small integer control code. GetActionImage runs every keyword pattern against the
 * caption in turn, and each match overwrites one shared label, so the last matching pattern in
 * source order decides the result. A switch then turns that label into a file path, with a
 * fallback icon when nothing matched. The two static methods share no state and can be called in
 * any order.
 */
using System;

namespace ZENDENEX.API.objects
{
    /// <summary>
    /// Holds only static helpers with no fields, so nothing carries over between calls and no
    /// instance is needed.
    /// </summary>
    public class ActionImage
    {
        /// <summary>
        /// Returns a path string, never null. There is no early exit: all patterns are tested even
        /// after a hit, which is why their order sets priority. A null caption makes the first
        /// Regex.IsMatch call throw ArgumentNullException. An empty caption matches nothing and
        /// gets the fallback icon.
        /// </summary>
        public static string GetActionImage(string actionName) 
        {
            // Stays empty when no pattern matches, and the empty value is what routes the switch
            // below to its default branch.
            string attachment = string.Empty;

            // Each pattern is an unanchored substring search, so a caption matches whenever "更新"
            // appears anywhere inside it, not only when the caption equals it. A new Regex is
            // built on every call.
            System.Text.RegularExpressions.Regex ActionNew = new System.Text.RegularExpressions.Regex("更新", System.Text.RegularExpressions.RegexOptions.IgnoreCase | System.Text.RegularExpressions.RegexOptions.Compiled);
            if (ActionNew.IsMatch(actionName))
            {
                attachment = "更新";
            }
            System.Text.RegularExpressions.Regex ActionSetting = new System.Text.RegularExpressions.Regex("设置", System.Text.RegularExpressions.RegexOptions.IgnoreCase | System.Text.RegularExpressions.RegexOptions.Compiled);
            if (ActionSetting.IsMatch(actionName))
            {
                attachment = "设置";
            }
            System.Text.RegularExpressions.Regex ActionRegister = new System.Text.RegularExpressions.Regex("注册", System.Text.RegularExpressions.RegexOptions.IgnoreCase | System.Text.RegularExpressions.RegexOptions.Compiled);
            if (ActionRegister.IsMatch(actionName))
            {
                attachment = "注册";
            }
            // Either keyword, "账户" or "资料", becomes the single label "账户", and the switch sends
            // that label to the w-edit.png icon rather than to a file named after accounts.
            System.Text.RegularExpressions.Regex ActionAccount = new System.Text.RegularExpressions.Regex("账户|资料", System.Text.RegularExpressions.RegexOptions.IgnoreCase | System.Text.RegularExpressions.RegexOptions.Compiled);
            if (ActionAccount.IsMatch(actionName))
            {
                attachment = "账户";
            }
            System.Text.RegularExpressions.Regex ActionChat = new System.Text.RegularExpressions.Regex("旺旺", System.Text.RegularExpressions.RegexOptions.IgnoreCase | System.Text.RegularExpressions.RegexOptions.Compiled);
            if (ActionChat.IsMatch(actionName))
            {
                attachment = "旺旺";
            }
            System.Text.RegularExpressions.Regex ActionManage = new System.Text.RegularExpressions.Regex("管理", System.Text.RegularExpressions.RegexOptions.IgnoreCase | System.Text.RegularExpressions.RegexOptions.Compiled);
            if (ActionManage.IsMatch(actionName))
            {
                attachment = "管理";
            }
            // "分类" and "章节" share the label "分类", so captions with either keyword end up with the
            // same w-cata.png icon unless a later pattern also matches.
            System.Text.RegularExpressions.Regex ActionCatalog = new System.Text.RegularExpressions.Regex("分类|章节", System.Text.RegularExpressions.RegexOptions.IgnoreCase | System.Text.RegularExpressions.RegexOptions.Compiled);
            if (ActionCatalog.IsMatch(actionName))
            {
                attachment = "分类";
            }
            // "放大" is grouped with "添加" and gets the add icon. Its opposite, "缩小", is handled
            // separately and is the last check in the method.
            System.Text.RegularExpressions.Regex ActionAdd = new System.Text.RegularExpressions.Regex("添加|放大", System.Text.RegularExpressions.RegexOptions.IgnoreCase | System.Text.RegularExpressions.RegexOptions.Compiled);
            if (ActionAdd.IsMatch(actionName))
            {
                attachment = "添加";
            }
            System.Text.RegularExpressions.Regex ActionFavourite = new System.Text.RegularExpressions.Regex("收藏", System.Text.RegularExpressions.RegexOptions.IgnoreCase | System.Text.RegularExpressions.RegexOptions.Compiled);
            // This runs before the tracking pattern below. So for "我要收藏", the label is first set
            // to "收藏" here, then replaced by "我要追" at the next check, and the caption ends with
            // w-zendenex.png instead of w-fav.png.
            if (ActionFavourite.IsMatch(actionName))
            {
                attachment = "收藏";
            }
            System.Text.RegularExpressions.Regex ActionTrace = new System.Text.RegularExpressions.Regex("我要追|我要关注|我要收藏|订制", System.Text.RegularExpressions.RegexOptions.IgnoreCase | System.Text.RegularExpressions.RegexOptions.Compiled);
            if (ActionTrace.IsMatch(actionName))
            {
                attachment = "我要追";
            }
            System.Text.RegularExpressions.Regex ActionAttachment = new System.Text.RegularExpressions.Regex("附件", System.Text.RegularExpressions.RegexOptions.IgnoreCase | System.Text.RegularExpressions.RegexOptions.Compiled);
            if (ActionAttachment.IsMatch(actionName))
            {
                attachment = "附件";
            }
            // For "回复评论", this check sets "回帖" and the later comment pattern replaces it with
            // "评论", giving w-talk.png. A plain "回复" keeps "回帖" and gets w-response.png.
            System.Text.RegularExpressions.Regex ActionResponse = new System.Text.RegularExpressions.Regex("回帖|回复", System.Text.RegularExpressions.RegexOptions.IgnoreCase | System.Text.RegularExpressions.RegexOptions.Compiled);
            if (ActionResponse.IsMatch(actionName))
            {
                attachment = "回帖";
            }
            // Must stay after the reply check at 67. If it moved above, "回复评论" would end as "回帖",
            // because "回复" is contained in it.
            System.Text.RegularExpressions.Regex ActionReply = new System.Text.RegularExpressions.Regex("回复评论|发表评论|查看评价", System.Text.RegularExpressions.RegexOptions.IgnoreCase | System.Text.RegularExpressions.RegexOptions.Compiled);
            if (ActionReply.IsMatch(actionName))
            {
                attachment = "评论";
            }

            // Captions containing "发送" or "写邮件" get the same label as "发帖", so they share the
            // w-send.png icon.
            System.Text.RegularExpressions.Regex ActionPosting = new System.Text.RegularExpressions.Regex("发帖|发送|写邮件", System.Text.RegularExpressions.RegexOptions.IgnoreCase | System.Text.RegularExpressions.RegexOptions.Compiled);
            if (ActionPosting.IsMatch(actionName))
            {
                attachment = "发帖";
            }
            // Comes after the reply checks, so "全部回复" first gets "回帖" and then "全部", ending with
            // w-allresponse.png.
            System.Text.RegularExpressions.Regex ActionAllResponse = new System.Text.RegularExpressions.Regex("全部", System.Text.RegularExpressions.RegexOptions.IgnoreCase | System.Text.RegularExpressions.RegexOptions.Compiled);
            if (ActionAllResponse.IsMatch(actionName))
            {
                attachment = "全部";
            }
            System.Text.RegularExpressions.Regex ActionBack = new System.Text.RegularExpressions.Regex("返回", System.Text.RegularExpressions.RegexOptions.IgnoreCase | System.Text.RegularExpressions.RegexOptions.Compiled);
            if (ActionBack.IsMatch(actionName))
            {
                attachment = "返回";
            }
            System.Text.RegularExpressions.Regex ActionShare = new System.Text.RegularExpressions.Regex("分享", System.Text.RegularExpressions.RegexOptions.IgnoreCase | System.Text.RegularExpressions.RegexOptions.Compiled);
            if (ActionShare.IsMatch(actionName))
            {
                attachment = "分享";
            }
            System.Text.RegularExpressions.Regex ActionMessage = new System.Text.RegularExpressions.Regex("短信", System.Text.RegularExpressions.RegexOptions.IgnoreCase | System.Text.RegularExpressions.RegexOptions.Compiled);
            if (ActionMessage.IsMatch(actionName))
            {
                attachment = "短信";
            }
            // Either "下一" or "向前" gives the label "下一页", which is spelled differently from both
            // keywords. That label is the one the switch case must match.
            System.Text.RegularExpressions.Regex ActionGotoNextPage = new System.Text.RegularExpressions.Regex("下一|向前", System.Text.RegularExpressions.RegexOptions.IgnoreCase | System.Text.RegularExpressions.RegexOptions.Compiled);
            if (ActionGotoNextPage.IsMatch(actionName))
            {
                attachment = "下一页";
            }
            System.Text.RegularExpressions.Regex ActionForward = new System.Text.RegularExpressions.Regex("转发", System.Text.RegularExpressions.RegexOptions.IgnoreCase | System.Text.RegularExpressions.RegexOptions.Compiled);
            if (ActionForward.IsMatch(actionName))
            {
                attachment = "转发";
            }
            System.Text.RegularExpressions.Regex ActionRefresh = new System.Text.RegularExpressions.Regex("刷新", System.Text.RegularExpressions.RegexOptions.IgnoreCase | System.Text.RegularExpressions.RegexOptions.Compiled);
            if (ActionRefresh.IsMatch(actionName))
            {
                attachment = "刷新";
            }
            // Either "上一" or "后退" gives "上一页", which the switch maps to w-up.png.
            System.Text.RegularExpressions.Regex ActionGotoPreviousPage = new System.Text.RegularExpressions.Regex("上一|后退", System.Text.RegularExpressions.RegexOptions.IgnoreCase | System.Text.RegularExpressions.RegexOptions.Compiled);
            if (ActionGotoPreviousPage.IsMatch(actionName))
            {
                attachment = "上一页";
            }
            System.Text.RegularExpressions.Regex ActionBuy = new System.Text.RegularExpressions.Regex("购买|参团", System.Text.RegularExpressions.RegexOptions.IgnoreCase | System.Text.RegularExpressions.RegexOptions.Compiled);
            if (ActionBuy.IsMatch(actionName))
            {
                attachment = "购买";
            }
            System.Text.RegularExpressions.Regex ActionSearch = new System.Text.RegularExpressions.Regex("搜索", System.Text.RegularExpressions.RegexOptions.IgnoreCase | System.Text.RegularExpressions.RegexOptions.Compiled);
            if (ActionSearch.IsMatch(actionName))
            {
                attachment = "搜索";
            }
            // "确认" also gives the login label, so any confirmation caption shows the login icon
            // unless a later pattern, such as logout, matches too.
            System.Text.RegularExpressions.Regex ActionLogin = new System.Text.RegularExpressions.Regex("登录|登陆|确认", System.Text.RegularExpressions.RegexOptions.IgnoreCase | System.Text.RegularExpressions.RegexOptions.Compiled);
            if (ActionLogin.IsMatch(actionName))
            {
                attachment = "登录";
            }
            // Must follow the login check, because "退出登录" contains "登录". For that caption, the
            // label becomes "登录" at 136 and then "退出登录" here, giving w-cancel.png. In the reverse
            // order it would get w-login.png.
            System.Text.RegularExpressions.Regex ActionLogout = new System.Text.RegularExpressions.Regex("退出登录", System.Text.RegularExpressions.RegexOptions.IgnoreCase | System.Text.RegularExpressions.RegexOptions.Compiled);
            if (ActionLogout.IsMatch(actionName))
            {
                attachment = "退出登录";
            }
            System.Text.RegularExpressions.Regex ActionUpload = new System.Text.RegularExpressions.Regex("上传", System.Text.RegularExpressions.RegexOptions.IgnoreCase | System.Text.RegularExpressions.RegexOptions.Compiled);
            if (ActionUpload.IsMatch(actionName))
            {
                attachment = "上传";
            }
            System.Text.RegularExpressions.Regex ActionTakephoto = new System.Text.RegularExpressions.Regex("拍照", System.Text.RegularExpressions.RegexOptions.IgnoreCase | System.Text.RegularExpressions.RegexOptions.Compiled);
            if (ActionTakephoto.IsMatch(actionName))
            {
                attachment = "拍照";
            }
            // Both "取消" and "删除" give the delete label. Because this check comes late, "删除附件" is
            // set to "附件" at 65 and then to "删除" here, ending with w-delete.png.
            System.Text.RegularExpressions.Regex ActionDelete = new System.Text.RegularExpressions.Regex("取消|删除", System.Text.RegularExpressions.RegexOptions.IgnoreCase | System.Text.RegularExpressions.RegexOptions.Compiled);
            if (ActionDelete.IsMatch(actionName))
            {
                attachment = "删除";
            }
            System.Text.RegularExpressions.Regex ActionPhone = new System.Text.RegularExpressions.Regex("电话", System.Text.RegularExpressions.RegexOptions.IgnoreCase | System.Text.RegularExpressions.RegexOptions.Compiled);
            if (ActionPhone.IsMatch(actionName))
            {
                attachment = "电话";
            }
            System.Text.RegularExpressions.Regex ActionFullscreen = new System.Text.RegularExpressions.Regex("全屏", System.Text.RegularExpressions.RegexOptions.IgnoreCase | System.Text.RegularExpressions.RegexOptions.Compiled);
            if (ActionFullscreen.IsMatch(actionName))
            {
                attachment = "全屏";
            }
            System.Text.RegularExpressions.Regex ActionWeb = new System.Text.RegularExpressions.Regex("网页", System.Text.RegularExpressions.RegexOptions.IgnoreCase | System.Text.RegularExpressions.RegexOptions.Compiled);
            if (ActionWeb.IsMatch(actionName))
            {
                attachment = "网页";
            }
            System.Text.RegularExpressions.Regex ActionUrl = new System.Text.RegularExpressions.Regex("链接", System.Text.RegularExpressions.RegexOptions.IgnoreCase | System.Text.RegularExpressions.RegexOptions.Compiled);
            if (ActionUrl.IsMatch(actionName))
            {
                attachment = "链接";
            }
            System.Text.RegularExpressions.Regex ActionStar = new System.Text.RegularExpressions.Regex("明星", System.Text.RegularExpressions.RegexOptions.IgnoreCase | System.Text.RegularExpressions.RegexOptions.Compiled);
            if (ActionStar.IsMatch(actionName))
            {
                attachment = "明星";
            }
            // Only the full phrase "我的淘宝" matches. The stored label is the shorter "我的", and the
            // switch case below must keep that exact spelling.
            System.Text.RegularExpressions.Regex ActionMyTaobao = new System.Text.RegularExpressions.Regex("我的淘宝", System.Text.RegularExpressions.RegexOptions.IgnoreCase | System.Text.RegularExpressions.RegexOptions.Compiled);
            if (ActionMyTaobao.IsMatch(actionName))
            {
                attachment = "我的";
            }
            System.Text.RegularExpressions.Regex ActionChangeCity = new System.Text.RegularExpressions.Regex("切换城市", System.Text.RegularExpressions.RegexOptions.IgnoreCase | System.Text.RegularExpressions.RegexOptions.Compiled);
            if (ActionChangeCity.IsMatch(actionName))
            {
                attachment = "切换城市";
            }
            // "钱" is one character and matches any caption that contains it. Because this check is
            // near the end, it overrides most earlier labels: "购买金币" becomes "购买" at 126 and then
            // "金币" here, giving w-money.png.
            System.Text.RegularExpressions.Regex ActionCash = new System.Text.RegularExpressions.Regex("金币|钱", System.Text.RegularExpressions.RegexOptions.IgnoreCase | System.Text.RegularExpressions.RegexOptions.Compiled);
            if (ActionCash.IsMatch(actionName))
            {
                attachment = "金币";
            }
            // This is the last assignment in the method, so a caption containing "缩小" always ends
            // with the label "缩小", whatever other keywords it also contains.
            System.Text.RegularExpressions.Regex ActionSmall = new System.Text.RegularExpressions.Regex("缩小", System.Text.RegularExpressions.RegexOptions.IgnoreCase | System.Text.RegularExpressions.RegexOptions.Compiled);
            if (ActionSmall.IsMatch(actionName))
            {
                attachment = "缩小";
            }

            // The labels are CJK text, so ToLower leaves them unchanged and each case compares
            // against the label exactly as assigned. Each label set above has its own case here,
            // so only the empty label reaches default.
            switch (attachment.ToLower())
            {
                case "注册":
                    return "/Themes/BarIcon/w-register.png";
                case "搜索":
                    return "/Themes/BarIcon/w-search.png";
                case "评论":
                    return "/Themes/BarIcon/w-talk.png";
                case "发帖":
                    return "/Themes/BarIcon/w-send.png";
                case "退出登录":
                    return "/Themes/BarIcon/w-cancel.png";
                case "返回":
                    return "/Themes/BarIcon/w-back.png";
                case "刷新":
                    return "/Themes/BarIcon/w-refresh.png";
                case "附件":
                    return "/Themes/BarIcon/w-attachment.png";
                case "回帖":
                    return "/Themes/BarIcon/w-response.png";
                case "上一页":
                    return "/Themes/BarIcon/w-up.png";
                case "下一页":
                    return "/Themes/BarIcon/w-next.png";
                case "转发":
                    return "/Themes/BarIcon/w-transmit.png";
                case "分享":
                    return "/Themes/BarIcon/w-share.png";
                case "全部":
                    return "/Themes/BarIcon/w-allresponse.png";
                case "购买":
                    return "/Themes/BarIcon/w-shopping.png";
                case "添加":
                    return "/Themes/BarIcon/w-add.png";
                case "缩小":
                    return "/Themes/BarIcon/w-small.png";
                case "收藏":
                    return "/Themes/BarIcon/w-fav.png";
                case "分类":
                    return "/Themes/BarIcon/w-cata.png";
                case "更新":
                    return "/Themes/BarIcon/w-new.png";
                case "管理":
                    return "/Themes/BarIcon/w-manage.png";
                case "设置":
                    return "/Themes/BarIcon/w-setting.png";
                // The account label goes to w-edit.png, so a caption with "资料" also shows the edit
                // icon.
                case "账户":
                    return "/Themes/BarIcon/w-edit.png";
                // Captions containing "订制", "我要关注" or "我要追" all end here, as do "我要收藏" captions,
                // as traced at 53.
                case "我要追":
                    return "/Themes/BarIcon/w-zendenex.png";
                case "登录":
                    return "/Themes/BarIcon/w-login.png";
                case "旺旺":
                    return "/Themes/BarIcon/w-wangwang.png";
                case "上传":
                    return "/Themes/BarIcon/w-upload.png";
                case "拍照":
                    return "/Themes/BarIcon/w-camera.png";
                case "删除":
                    return "/Themes/BarIcon/w-delete.png";
                case "电话":
                    return "/Themes/BarIcon/w-phone.png";
                case "短信":
                    return "/Themes/BarIcon/w-sendmessage.png";
                case "全屏":
                    return "/Themes/BarIcon/w-full.png";
                case "链接":
                    return "/Themes/BarIcon/w-link.png";
                case "网页":
                    return "/Themes/BarIcon/w-web.png";
                case "明星":
                    return "/Themes/BarIcon/w-hot.png";
                // Reached only through the "我的淘宝" pattern, since no other check assigns "我的".
                case "我的":
                    return "/Themes/BarIcon/w-my.png";
                case "切换城市":
                    return "/Themes/BarIcon/w-plane.png";
                case "金币":
                    return "/Themes/BarIcon/w-money.png";
                // Taken only when no pattern matched the caption, for example an empty caption or
                // one with none of the keywords.
                default:
                    return "/Themes/BarIcon/w-other.png";
            }

        }

        /// <summary>
        /// Maps control codes 0 to 5 to fixed widths. The widths do not grow with the code: code 2
        /// gives 300 but code 3 gives 150. Any other value, including negatives, gets 48, the same
        /// as code 0.
        /// </summary>
        public static int GetImageWidth(int UIControl) 
        {
            switch (UIControl)
            {
                case 0:
                    return 48;
                case 1:
                    return 96;
                case 2:
                    return 300;
                case 3:
                    return 150;
                case 4:
                    return 64;
                case 5:
                    return 120;
                // Codes outside 0 to 5 fall back to the width of code 0, so an unknown code never
                // throws and cannot be told apart from 0 by the result.
                default:
                    return 48;
            }
        }
    }
}
