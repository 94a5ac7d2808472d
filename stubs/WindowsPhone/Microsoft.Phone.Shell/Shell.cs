// Stand-in for Microsoft.Phone.Shell: the application bar (buttons and menu items that the phone
// presses with Click), the system tray, and PhoneApplicationService, whose lifetime events the phone
// raises (Launching at start, Closing when Back leaves the app).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows;

namespace Microsoft.Phone.Shell
{
    public enum ApplicationBarMode { Default, Minimized }

    public interface IApplicationBar
    {
        bool IsVisible { get; set; }

        double Opacity { get; set; }

        ApplicationBarMode Mode { get; set; }

        IList Buttons { get; }

        IList MenuItems { get; }
    }

    public interface IApplicationBarMenuItem
    {
        string Text { get; set; }

        bool IsEnabled { get; set; }

        event EventHandler Click;
    }

    public class ApplicationBar : IApplicationBar
    {
        private readonly ArrayList buttons = new ArrayList();
        private readonly ArrayList menuItems = new ArrayList();

        public ApplicationBar()
        {
            IsVisible = true;
            Opacity = 1;
        }

        public bool IsVisible { get; set; }

        public bool IsMenuEnabled { get; set; }

        public double Opacity { get; set; }

        public ApplicationBarMode Mode { get; set; }

        /// <summary>
        /// Buttons takes any number of items here, while the phone's ApplicationBar throws when a
        /// fifth button is added.
        /// </summary>
        public IList Buttons
        {
            get { return buttons; }
        }

        public IList MenuItems
        {
            get { return menuItems; }
        }
    }

    public class ApplicationBarMenuItem : IApplicationBarMenuItem
    {
        public ApplicationBarMenuItem()
        {
            IsEnabled = true;
        }

        public string Text { get; set; }

        public bool IsEnabled { get; set; }

        public event EventHandler Click;

        /// <summary>The phone presses this item.</summary>
        internal void RaiseClick()
        {
            if (Click != null && IsEnabled)
            {
                Click(this, EventArgs.Empty);
            }
        }
    }

    public class ApplicationBarIconButton : ApplicationBarMenuItem
    {
        public Uri IconUri { get; set; }
    }

    public static class SystemTray
    {
        public static bool IsVisible { get; set; }

        public static void SetIsVisible(DependencyObject element, bool isVisible)
        {
            element.Attached["SystemTray.IsVisible"] = isVisible;
        }
    }

    public enum StartupMode { Launch, Activate }

    public class LaunchingEventArgs : EventArgs
    {
    }

    public class ActivatedEventArgs : EventArgs
    {
        public bool IsApplicationInstancePreserved { get; internal set; }
    }

    public class DeactivatedEventArgs : EventArgs
    {
    }

    public class ClosingEventArgs : EventArgs
    {
    }

    public class PhoneApplicationService
    {
        private static PhoneApplicationService current;
        private readonly Dictionary<string, object> state = new Dictionary<string, object>();

        public PhoneApplicationService()
        {
            current = this;
        }

        public static PhoneApplicationService Current
        {
            get { return current; }
        }

        public StartupMode StartupMode { get; internal set; }

        public IDictionary<string, object> State
        {
            get { return state; }
        }

        public event EventHandler<LaunchingEventArgs> Launching;

        /// <summary>
        /// Nothing in this stub raises Activated or Deactivated, unlike the phone, which raises
        /// them when the user leaves the app and comes back to it.
        /// </summary>
        public event EventHandler<ActivatedEventArgs> Activated;

        public event EventHandler<DeactivatedEventArgs> Deactivated;

        public event EventHandler<ClosingEventArgs> Closing;

        internal void RaiseLaunching()
        {
            StartupMode = StartupMode.Launch;
            if (Launching != null)
            {
                Launching(this, new LaunchingEventArgs());
            }
        }

        internal void RaiseClosing()
        {
            if (Closing != null)
            {
                Closing(this, new ClosingEventArgs());
            }
        }
    }
}
