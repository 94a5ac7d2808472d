/*
 * Sets up a push notification channel and binds it to toast notifications, then reports the
 * channel's address to a server. PushNotification either reuses or creates the channel, attaches
 * handlers and binds toast only when the stored notification setting is true. The channel field is
 * shared by all methods, so the unbind methods act only after PushNotification has run.
 */
using Microsoft.Phone.Notification;
using ZENDENEX.FUNC;
using System;

namespace ZENDENEX.API
{
	public class NotificationSet
	{
		public void PushNotification()
		{
			// Find reuses a channel that survived an earlier run; its handlers are attached again
			// below, so it reports address changes as a freshly created channel does.
			channel = HttpNotificationChannel.Find("PushNotificationURL");
			
			if (channel == null)
			{
				channel = new HttpNotificationChannel("PushNotificationURL");
				channel.ChannelUriUpdated += new EventHandler<NotificationChannelUriEventArgs>(channel_ChannelUriUpdated);
				channel.ErrorOccurred += new EventHandler<NotificationChannelErrorEventArgs>(channel_ErrorOccurred);

				// Handlers are attached before Open so the address arriving afterwards raises
				// ChannelUriUpdated.
				channel.Open();
			}
			else
			{
				// A reused channel without an address is closed and setup is repeated from the
				// start; return keeps this call from going on with the closed channel.
				if (channel.ChannelUri == null)
				{
					channel.UnbindToShellToast();
					channel.Close();

					PushNotification();
 
					return;
				}

				channel.ChannelUriUpdated += new EventHandler<NotificationChannelUriEventArgs>(channel_ChannelUriUpdated);
				channel.ErrorOccurred += new EventHandler<NotificationChannelErrorEventArgs>(channel_ErrorOccurred);

				// Existing toast binding is dropped so the stored setting alone decides below
				// whether it is bound again.
				channel.UnbindToShellToast();

			}
			// Toast is bound only when the setting parses true and the channel is not already
			// bound.
			bool isTileBindBool = Parse.ParseBool(isolatedStorage.ReadNotificationSet());

			if (!channel.IsShellToastBound)
			{
				if (isTileBindBool)
					BindToShell();
			}
		}



		private IsolatedStorage isolatedStorage = new IsolatedStorage();
		private HttpNotificationChannel channel = null;

		#region Toast
		/// <summary>
		/// Toast
		/// </summary>
		private void BindToShell()
		{
			// Binding failures are swallowed, leaving toast unbound.
			try
			{
				if (channel != null)
					channel.BindToShellToast();
			}
			catch (Exception)
			{
				return;
			}
		}
        #endregion



		private void channel_ChannelUriUpdated(object sender, NotificationChannelUriEventArgs e)
		{
			// When offline the address is not registered, and nothing here retries it.
			if (NetConnection.HaveConnection())
			{
				URLList url = new URLList();
				API api = new API();
				Uri uri = e.ChannelUri;
				string notificationURL = url.RegisterNotificationURL(uri.AbsoluteUri);
				api.APIDelegateProperty = new API.APIDelegate(result);
				api.SendRequest(notificationURL);
			}
		}
		private void result(string xmlStr)
		{

		}



		private void channel_ErrorOccurred(object sender, NotificationChannelErrorEventArgs e)
		{

		}

        public void UnBindToShellToast()
        {
            try
            {
                if (channel != null)
                {
                    if (channel.ChannelUri != null)
                    {
                        channel.UnbindToShellToast();
                    }
                }
            }
            catch (Exception)
            {
                return;
            }
        }
        /// <summary>
        /// Does nothing when isCloseChannel is false; after Close the field still holds the closed
        /// channel.
        /// </summary>
        public void UnBindToShellToast( bool isCloseChannel)
        {
            try
            {
                if (channel != null)
                {
                    if (isCloseChannel)
                    {
                        channel.UnbindToShellToast();
                        channel.Close();
                    }
                }
            }
            catch (Exception)
            {
                return;
            }
        }
        
	}
}
