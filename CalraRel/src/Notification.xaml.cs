/*
 * Page with one toggle for push notifications. On a fresh navigation it reads the saved setting
 * from isolated storage and sets the switch and its label from it. Flipping the switch updates the
 * label and then either saves true and calls PushNotification, or calls UnBindToShellToast.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using ZENDENEX.API.http;
using ZENDENEX.API.objects;
using ZENDENEX.FUNC;

namespace CalraRel
{
    public partial class Notification : PhoneApplicationPage
    {
        private IsolatedStorage storage;
        private StorageKey storageKey;
        private NotificationSet notificationSet;
        private bool isOpen;
        public Notification()
        {
            InitializeComponent();
            this.SupportedOrientations = SupportedPageOrientation.Portrait;

            storageKey = new StorageKey();
            storage = new IsolatedStorage();
            notificationSet = new NotificationSet();
        }

        /// <summary>
        /// Only changes the label text; storage and push registration are handled by the toggle
        /// handlers.
        /// </summary>
        private void NotificationSet(bool isOpen)
        {
            if (isOpen)
            {
                notification.Content = "推送通知已经打开";
            }
            else
            {
                notification.Content = "推送通知已经关闭";
            }
        }

        private void ToggleSwitch_Checked(object sender, RoutedEventArgs e)
        {
            NotificationSet(true);
            // Turning the switch on stores it here; UnBindToShellToast stores it as off.
            storage.WirteIsolatedStorageSetting(storageKey.NotificationSetKey, true, true);
            notificationSet.PushNotification();
        }

        private void ToggleSwitch_Unchecked(object sender, RoutedEventArgs e)
        {
            NotificationSet(false);
            notificationSet.UnBindToShellToast();
        }

        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            base.OnNavigatedTo(e);
            // Only a new navigation reloads the setting, so coming back to this page keeps the
            // switch as it was left.
            if (e.NavigationMode == NavigationMode.New)
            {
                // The stored value is read by key and turned into a bool by Parse.ParseBool before
                // it drives both the switch and the label.
                isOpen = Parse.ParseBool(storage.ReadIsolatedStorageSetting(storageKey.NotificationSetKey));
                notification.IsChecked = isOpen;
                NotificationSet(isOpen);
            }
        }
    }
}
