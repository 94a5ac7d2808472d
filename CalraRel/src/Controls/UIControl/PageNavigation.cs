/*
 * Routes an ActionItem to the screen or phone task that shows it. PageNavigate first turns an item
 * with a positive DynaID into a content action. It stores the item in App._ActionItem so the
 * target can read it. It then switches on ActionType, either navigating to a show page with the
 * caller's pageFrom in the query string or launching a media, call or browser task. ActionNavigate
 * takes an Item with several action items: with more than one it stores the Item in App._Item and
 * opens ZIDShow, with exactly one it calls PageNavigate, and with none it does nothing.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using System.Device.Location;
using Microsoft.Phone.Tasks;
using ZENDENEX.MODEL.Basic;
using ZENDENEX.MODEL;
using ZENDENEX.API.http;
using ZENDENEX.API;
using ZENDENEX.API.objects;
using CalraRel.Controls.UIControl;
using ZENDENEX.FUNC;
using Microsoft.Phone.BackgroundAudio;
using Coding4Fun.Phone.Controls.Data;

namespace CalraRel.Controls.UIControl
{
    /// <summary>
    /// 页面跳转
    /// </summary>
    public class PageNavigation
    {
        /// <summary>
        /// 页面跳转
        /// </summary>
        public static void PageNavigate(PhoneApplicationPage mainFrame, ActionItem _actionItem,string pageFrom)
        {
            ActionItem actionItem = _actionItem;
            // A positive DynaID replaces the item's own action: it becomes SourceID and ActionType
            // becomes 2, so the switch below always opens ShowContent. For example, DynaID 42
            // gives SourceID "42".
            if (_actionItem.DynaID > 0)
            {
                actionItem.SourceID = _actionItem.DynaID.ToString();
                actionItem.ActionID = 10;
                actionItem.ActionType = 2;
                actionItem.UIControl = 0;
                actionItem.ZID = 0;
            }
            // The item reaches the target through this shared static rather than the URI, so it
            // must be set before Navigate. It is set even when the switch below takes no action.
            App._ActionItem = actionItem;
            try
            {
                // Types 4 to 9, 14 and 15, and any type not listed, leave the switch without
                // navigating or showing anything.
                switch (actionItem.ActionType)
                {
                    case 1://列表
                        if (actionItem.UIControl != 10)
                        {
                            // Only pageFrom goes into the query string. The item itself travels
                            // through App._ActionItem.
                            mainFrame.NavigationService.Navigate(new Uri("/show/ShowList.xaml?pageFrom="+pageFrom, UriKind.RelativeOrAbsolute));
                        }
                        else
                        {
                            // SourceID is joined straight after pageFrom with no separator or
                            // encoding, so any extra query text comes from SourceID itself.
                            mainFrame.NavigationService.Navigate(new Uri("/show/Map.xaml?pageFrom=" + pageFrom + actionItem.SourceID, UriKind.RelativeOrAbsolute));
                        }
                        break;
                    case 2://内容
                        mainFrame.NavigationService.Navigate(new Uri("/show/ShowContent.xaml?pageFrom=" + pageFrom, UriKind.RelativeOrAbsolute));
                        break;
                    case 3://表单
                        mainFrame.NavigationService.Navigate(new Uri("/show/ShowForm.xaml?pageFrom=" + pageFrom, UriKind.RelativeOrAbsolute));
                        break;
                    case 10://原创广告
                        // SourceID is URL-encoded here so that characters such as & or ? inside it
                        // stay within the url value.
                        mainFrame.NavigationService.Navigate(new Uri("/show/OriginalShow.xaml?url=" + HttpUtility.UrlEncode(actionItem.SourceID) + "&pageFrom=" + pageFrom, UriKind.RelativeOrAbsolute));
                        break;
                    case 11://Image
                        mainFrame.NavigationService.Navigate(new Uri("/show/ShowImage.xaml?pageFrom=" + pageFrom + actionItem.SourceID, UriKind.RelativeOrAbsolute));
                        break;
                    case 12://audio
                    case 13://Video
                        MediaPlayerLauncher mediaPlayerLauncher = new MediaPlayerLauncher();
                        // SourceID is unescaped and then Base64-decoded to get the media address.
                        // An exception from decoding or from building the Uri is caught below.
                        mediaPlayerLauncher.Media = new Uri(Encrypt.DecodeBase64(Uri.UnescapeDataString(actionItem.SourceID)), UriKind.RelativeOrAbsolute);
                        mediaPlayerLauncher.Location = MediaLocationType.Data;//Sets the location of the media file.
                        mediaPlayerLauncher.Show();
                        break;
                    case 14://背景声音
                        break;
                    case 15://宏事件
                        
                        break;
                    case 16://地图
                        mainFrame.NavigationService.Navigate(new Uri("/show/Map.xaml?pageFrom="+pageFrom + actionItem.SourceID, UriKind.RelativeOrAbsolute));
                        break;
                    case 100://电话
                        PhoneCallTask phoneCallTask = new PhoneCallTask();
                        // SourceID is used as the phone number without any decoding.
                        phoneCallTask.PhoneNumber = actionItem.SourceID;
                        phoneCallTask.Show();
                        break;
                    // SMS (101) falls through into the web page case, so it also opens in the
                    // browser.
                    case 101://短信
                    case 102://网页
                        // If the decoded text fails StringFun.IsURL, it is treated as doubly
                        // escaped Base64: it is unescaped twice, then decoded. The result is
                        // URL-decoded once more before the Uri is built.
                        string url=HttpUtility.UrlDecode(actionItem.SourceID);
                        if (!StringFun.IsURL(url))
                        {
                            string uu = Uri.UnescapeDataString(Uri.UnescapeDataString(url));
                            url = Encrypt.DecodeBase64(uu);
                        }
                        WebBrowserTask webBrowserTask = new WebBrowserTask();
                        webBrowserTask.Uri = new Uri(HttpUtility.UrlDecode(url), UriKind.RelativeOrAbsolute);
                        webBrowserTask.Show();
                        break;
                    case 103://二维码
                        mainFrame.NavigationService.Navigate(new Uri("/show/QRCode.xaml?pageFrom=" + pageFrom, UriKind.RelativeOrAbsolute));
                        break;
                    case 4:
                        break;
                    case 5:
                        break;
                    case 6:
                        break;
                    case 7:
                        break;
                    case 8:
                        break;
                    case 9:
                        break;
                }
            }
            catch (Exception ex)
            {
                // Any exception from a navigation or a task launch is shown as a message box
                // prefixed with 错误 instead of propagating.
                MessageBox.Show("错误：" + ex.Message);
            }
        }
        /// <summary>
        /// 快捷方式跳转
        /// </summary>
        /// <param name="item"></param>
        public static void ActionNavigate(PhoneApplicationPage page, Item item,string pageFrom)
        {
            // ationItems must not be null here. With several items, ZIDShow receives the Item
            // through App._Item and shows them as tabs, and pageFrom is not passed on.
            if (item.ationItems.Count > 1)
            {
                App._Item = item;
                page.NavigationService.Navigate(new Uri("/show/ZIDShow.xaml", UriKind.RelativeOrAbsolute));
            }
            else if (item.ationItems.Count == 1)
            {
                // A single action skips the tab page and goes straight to its target.
                ActionItem actionItem = item.ationItems[0];
                PageNavigate(page, actionItem,pageFrom);
            }
        }
    }
}
