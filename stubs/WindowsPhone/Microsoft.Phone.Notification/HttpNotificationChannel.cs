// Stand-in for Microsoft.Phone.Notification.HttpNotificationChannel, the push channel. Open gives the
// channel a URI of the stand-in's own (http://push.example/channel/...), raises ChannelUriUpdated and
// registers the channel by name, so that Find finds it until it is closed. Toast binding is a flag;
// no toast or error arrives here.
using System;
using System.Collections.Generic;

namespace Microsoft.Phone.Notification
{
    public class NotificationChannelUriEventArgs : EventArgs
    {
        public NotificationChannelUriEventArgs(Uri channelUri)
        {
            ChannelUri = channelUri;
        }

        public Uri ChannelUri { get; private set; }
    }

    public class NotificationChannelErrorEventArgs : EventArgs
    {
        public NotificationChannelErrorEventArgs(string message)
        {
            Message = message;
        }

        public string Message { get; private set; }
    }

    public class NotificationEventArgs : EventArgs
    {
    }

    public class HttpNotificationChannel : IDisposable
    {
        /// <summary>
        /// The registry lives only in this process, so a new run finds no channel, whereas the
        /// phone finds one that an earlier run opened.
        /// </summary>
        private static readonly Dictionary<string, HttpNotificationChannel> opened = new Dictionary<string, HttpNotificationChannel>();

        public HttpNotificationChannel(string channelName)
        {
            ChannelName = channelName;
        }

        public string ChannelName { get; private set; }

        public Uri ChannelUri { get; private set; }

        public bool IsShellToastBound { get; private set; }

        public event EventHandler<NotificationChannelUriEventArgs> ChannelUriUpdated;

        public event EventHandler<NotificationChannelErrorEventArgs> ErrorOccurred;

        public event EventHandler<NotificationEventArgs> ShellToastNotificationReceived;

        /// <summary>The opened channel of that name, or null.</summary>
        public static HttpNotificationChannel Find(string channelName)
        {
            lock (opened)
            {
                HttpNotificationChannel channel;
                return opened.TryGetValue(channelName, out channel) ? channel : null;
            }
        }

        public void Open()
        {
            lock (opened)
            {
                opened[ChannelName] = this;
            }
            ChannelUri = new Uri("http://push.example/channel/" + Guid.NewGuid().ToString("N"));
            // ChannelUriUpdated is raised here before Open returns; on the phone the URI arrives
            // later, from the push service.
            if (ChannelUriUpdated != null)
            {
                ChannelUriUpdated(this, new NotificationChannelUriEventArgs(ChannelUri));
            }
        }

        public void BindToShellToast()
        {
            IsShellToastBound = true;
        }

        public void UnbindToShellToast()
        {
            IsShellToastBound = false;
        }

        public void Close()
        {
            IsShellToastBound = false;
            lock (opened)
            {
                HttpNotificationChannel channel;
                if (opened.TryGetValue(ChannelName, out channel) && channel == this)
                {
                    opened.Remove(ChannelName);
                }
            }
        }

        public void Dispose()
        {
        }
    }
}
