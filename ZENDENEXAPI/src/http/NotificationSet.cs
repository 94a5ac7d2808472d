/*
 * Turns toast push notifications on or off for the app. PushNotification reads a stored on/off
 * flag and, when it is on, replaces any channel of the same name with a new one, opens it and
 * binds it to toast. When the channel reports its URI, channel_ChannelUriUpdated sends it to the
 * server through API and RegisterNotificationURL. The reply goes to result, which binds toast
 * again only when the server reports success. UnBindToShellToast clears the stored flag and closes
 * the channel; the channel field links all of these, so result relies on PushNotification having
 * set it first.
 */
using System;
using System.Windows;
using ZENDENEX.API.objects;
using ZENDENEX.FUNC;
using Microsoft.Phone.Notification;
using ZENDENEX.MODEL.Basic;

namespace ZENDENEX.API.http
{
    using IsolatedStorage = ZENDENEX.API.objects.IsolatedStorage;

    /// <summary>
    /// 功能描述:消息推送后台
    /// </summary>
    public class NotificationSet
    {
        //通道名称
        private const string channelName = "Channel1";
        //开启状态
        private bool isOpen;
        //缓存读取
        private IsolatedStorage isolatedStorage = new IsolatedStorage();
        //执行键
        private StorageKey storageKey = new StorageKey();
        //消息通道
        HttpNotificationChannel channel;

        /// <summary>
        /// 启用消息通道
        /// </summary>
        public void PushNotification()
        {
            try
            {
                // Storage and key objects are recreated on each call, so the flag is read fresh
                // every time.
                isolatedStorage = new IsolatedStorage();
                storageKey=new StorageKey();
                // When the stored flag is false, nothing below runs and no channel is opened or
                // changed.
                isOpen = Parse.ParseBool(isolatedStorage.ReadIsolatedStorageSetting(storageKey.NotificationSetKey));
                if (isOpen)
                {
                    channel = HttpNotificationChannel.Find(channelName);
                    // A leftover channel with the same name is closed and disposed, so the
                    // constructor below starts from a new channel rather than meeting the existing
                    // one.
                    if (channel != null)
                    {
                        channel.Close();
                        channel.Dispose();
                    }
                    channel = new HttpNotificationChannel(channelName);
                    // Handlers are attached before Open, so the URI event raised after opening
                    // reaches channel_ChannelUriUpdated.
                    channel.ChannelUriUpdated += channel_ChannelUriUpdated;
                    channel.ErrorOccurred += channel_ErrorOccurred;
                    channel.ShellToastNotificationReceived += channel_ShellToastNotificationReceived;
                    channel.Open();   
                    // Binding happens straight after Open; result binds again later once the
                    // server has accepted the URI.
                    channel.BindToShellToast();
                }
            }
            catch (Exception)
            {
                
            }
        }

        /// <summary>
        /// 收到消息
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void channel_ShellToastNotificationReceived(object sender, NotificationEventArgs e)
        {
        }

        /// <summary>
        /// 通道URI更新通知
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void channel_ChannelUriUpdated(object sender, NotificationChannelUriEventArgs e)
        {
            try
            {
                // Without a network the URI is only logged as unavailable and is not sent; it is
                // registered only when this handler runs again with a connection.
                if (NetConnection.HaveConnection())
                {
                    // The channel URI goes into the bind URL, where RegisterNotificationURL
                    // escapes it, and the server's XML reply is passed to result.
                    API api = new API {Url = URLList.RegisterNotificationURL(e.ChannelUri.AbsoluteUri), APIDelegateProperty = result};
                    api.PostFile();
                }
                else
                {
                    ErrorLog.WriteLog("您的手机网络不可用，请检查您的手机网络！");
                }
            }
            catch (Exception er)
            {
                ErrorLog.WriteLog(er.Message);
            }
        }

        /// <summary>
        /// 成功绑定
        /// </summary>
        /// <param name="xmlStr"></param>
        private void result(string xmlStr)
        {
            try
            {
                // An empty reply, an unparsed status or a false status leaves the toast binding as
                // it is.
                if (!string.IsNullOrEmpty(xmlStr))
                {
                    StatusInfo statusInfo = LoadXML.ReturnStatusInfo(xmlStr);
                    if (statusInfo != null)
                    {
                        if (statusInfo.Status)
                        {
                            // Uses the channel field set in PushNotification; an existing toast
                            // binding is removed first so that BindToShellToast starts from an
                            // unbound channel.
                            if (channel.IsShellToastBound)
                            {
                                channel.UnbindToShellToast();
                            }
                            channel.BindToShellToast();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("NotificationSet_channel_result():" + ex.Message);
            }
        }

        /// <summary>
        /// 消息通道出错
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="ex"></param>
        private void channel_ErrorOccurred(object sender, NotificationChannelErrorEventArgs ex)
        {
            // Channel errors are only logged; the channel is not reopened here.
            ErrorLog.WriteLog("NotificationSet_channel_ErrorOccurred():" + ex.Message);
        }

        /// <summary>
        /// 取消绑定
        /// </summary>
        public void UnBindToShellToast()
        {
            try
            {
                // The flag is cleared before the channel is touched, so the next PushNotification
                // skips opening even if the steps below fail.
                isolatedStorage.WirteIsolatedStorageSetting(storageKey.NotificationSetKey, false, true);
                // When this instance never opened a channel, the one with the same name is looked
                // up instead.
                channel = channel ?? HttpNotificationChannel.Find(channelName);
                if (channel != null)
                {
                    // A channel that has no URI yet is not unbound, closed or disposed here.
                    if (channel.ChannelUri != null)
                    {
                        channel.UnbindToShellToast();
                        channel.Close();
                        channel.Dispose();
                    }
                }
            }
            catch (Exception e)
            {
                ErrorLog.WriteLog("NotificationSet_UnBindToShellToast():" + e.Message);
            }
        }
    }
}
