// Stand-in for Microsoft.Phone.Controls' page and frames: PhoneApplicationPage (application bar, back
// key), PhoneApplicationFrame (the root frame; the hardware Back key goes through it) and the toolkit's
// TransitionFrame (no transitions are drawn).
using System;
using System.ComponentModel;
using System.Windows.Controls;
using Microsoft.Phone.Shell;

namespace Microsoft.Phone.Controls
{
    public enum SupportedPageOrientation { Portrait = 1, Landscape = 2, PortraitOrLandscape = 3 }

    public enum PageOrientation { None = 0, Portrait = 1, Landscape = 2, PortraitUp = 5, PortraitDown = 9, LandscapeLeft = 18, LandscapeRight = 34 }

    public class PhoneApplicationPage : Page
    {
        public SupportedPageOrientation SupportedOrientations { get; set; }

        public PageOrientation Orientation { get; set; }

        public IApplicationBar ApplicationBar { get; set; }

        public event EventHandler<CancelEventArgs> BackKeyPress;

        protected virtual void OnBackKeyPress(CancelEventArgs e)
        {
        }

        internal bool PressBackKey()
        {
            CancelEventArgs e = new CancelEventArgs();
            if (BackKeyPress != null)
            {
                BackKeyPress(this, e);
            }
            OnBackKeyPress(e);
            return !e.Cancel;
        }
    }

    public class PhoneApplicationFrame : Frame
    {
        public PhoneApplicationFrame()
        {
            System.Windows.Application app = System.Windows.Application.Current;
            if (app != null && app.PhoneFrame == null)
            {
                app.PhoneFrame = this;
            }
        }

        /// <summary>The hardware Back key: the page may cancel it; else the frame goes back. False when there is nothing to go back to (the app closes).</summary>
        internal bool PressBackKey()
        {
            PhoneApplicationPage page = Content as PhoneApplicationPage;
            if (page != null && !page.PressBackKey())
            {
                return true;
            }
            if (!CanGoBack)
            {
                return false;
            }
            GoBack();
            return true;
        }
    }

    public class TransitionFrame : PhoneApplicationFrame
    {
    }
}
