/*
 * Hosts a Cordova page in a phone WebBrowser and bridges it to native code. When the control is
 * loaded, it stores a device id, copies the bundled web files into isolated storage and opens the
 * start page. While the page runs, it routes script notifications to storage, orientation or
 * native command handlers. It turns about: links into native action-item screens and keeps its own
 * back history. It relays touches on the browser's inner border to the page as simulated mouse
 * events, which decide whether scrolling and zooming are allowed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using Microsoft.Phone.Shell;
using System.Windows.Resources;
using System.Xml.Linq;
using Microsoft.Phone.Controls;
using WP7CordovaClassLib.Cordova;
using WP7CordovaClassLib.Cordova.Commands;
using WP7CordovaClassLib.Cordova.JSON;
using System.Windows.Media.Animation;
using System.ComponentModel;
using System.IO.IsolatedStorage;
using System.IO;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;
using ZENDENEX.FUNC;
using CalraRel.Controls.UIControl;
using System.Windows.Navigation;

namespace CalraRel.Controls
{
    public partial class PGWebBrowser : UserControl
    {
        /// <summary>
        /// Inner border of the browser's visual tree, found on the first completed load; touch and
        /// gesture handlers are attached to it only once.
        /// </summary>
        private Border border;
        /// <summary>
        /// Set only after the whole first-load setup in GapBrowser_Loaded succeeds. From then on it
        /// blocks both a second setup and changes to StartPageUri.
        /// </summary>
        private bool IsBrowserInitialized = false;
        /// <summary>
        /// Static, so every instance shares these; each constructor overwrites them from the
        /// application resources.
        /// </summary>
        private static string AppRoot = string.Empty;
        private static string FileDir = string.Empty;
        /// <summary>
        /// Set by the page through a CoreEvents "overridebackbutton" command. When true, the
        /// hardware back key goes to the page script instead of the local history.
        /// </summary>
        private bool OverrideBackButton = false;
        private bool PageDidChange = false;
        /// <summary>
        /// Set just before a back navigation, so that GapBrowser_Navigating does not push the page
        /// it returns to onto history again.
        /// </summary>
        private bool IsBackButtonPressed = false;
        private WP7CordovaClassLib.Cordova.NativeExecution nativeExecution;
        protected WP7CordovaClassLib.BrowserMouseHelper bmHelper;
        protected WP7CordovaClassLib.DOMStorageHelper domStorageHelper;
        protected WP7CordovaClassLib.Cordova.OrientationHelper orientationHelper;
        public PhoneApplicationPage ApplicationPage { get; set; }
        public Grid _LayoutRoot
        {
            get { return this.FindName("LayoutRoot") as Grid; }
        }


        public Microsoft.Phone.Controls.WebBrowser Browser
        {
            get { return CordovaBrowser; }
        }
        private Loading _loading = null;
        protected Uri _startPageUri;
        /// <summary>
        /// Falls back to AppRoot + FileDir + "index.html" when no URI was assigned. Assignments are
        /// ignored once the browser is initialized, because by then the start page has already been
        /// opened.
        /// </summary>
        public Uri StartPageUri
        {
            get
            {
                if (_startPageUri == null)
                {
                    return new Uri(AppRoot + FileDir + "index.html", UriKind.RelativeOrAbsolute);
                }
                else
                {
                    return _startPageUri;
                }
            }

            set
            {
                if (IsBrowserInitialized == false)
                {
                    _startPageUri = value;
                }
            }
        }

        PhoneApplicationFrame mainFrame = System.Windows.Application.Current.RootVisual as PhoneApplicationFrame;
        /// <summary>
        /// Pages visited inside the browser, with the current page on top. GapBrowser_Navigating
        /// pushes to it, and page_BackKeyPress pops from it.
        /// </summary>
        Stack<Uri> history = new Stack<Uri>();
        string applicationName = string.Empty;

        
        /// <summary>
        /// Shows the loading indicator and sizes the control. Outside the designer, it reads the
        /// application name and the two path resources from Application.Current.Resources.
        /// Lifecycle handlers are attached only on a fresh launch, so resuming from tombstoning
        /// does not subscribe them a second time.
        /// </summary>
        public PGWebBrowser(Loading loading, double width, double height)
        {
            InitializeComponent();
            _loading = loading;
            ShowLoading();
            this.Width = width;
            this.Height = height;

            if (DesignerProperties.IsInDesignTool) return;
                
            applicationName = System.Windows.Application.Current.Resources["ApplicationName"].ToString();
            AppRoot = System.Windows.Application.Current.Resources["PhoneGapAppRootDir"].ToString();
            FileDir = System.Windows.Application.Current.Resources["PhoneGapFileDir"].ToString();
            if (Microsoft.Phone.Shell.PhoneApplicationService.Current.StartupMode == Microsoft.Phone.Shell.StartupMode.Launch)
            {
                Microsoft.Phone.Shell.PhoneApplicationService.Current.Activated +=
                    new EventHandler<Microsoft.Phone.Shell.ActivatedEventArgs>(AppActivated);
                Microsoft.Phone.Shell.PhoneApplicationService.Current.Launching +=
                    new EventHandler<Microsoft.Phone.Shell.LaunchingEventArgs>(AppLaunching);
                Microsoft.Phone.Shell.PhoneApplicationService.Current.Deactivated +=
                    new EventHandler<Microsoft.Phone.Shell.DeactivatedEventArgs>(AppDeactivated);
                Microsoft.Phone.Shell.PhoneApplicationService.Current.Closing +=
                    new EventHandler<Microsoft.Phone.Shell.ClosingEventArgs>(AppClosing);
             }

            // Command dispatcher bound to this control's browser; GapBrowser_ScriptNotify passes
            // it every command that is not a CoreEvents command.
            nativeExecution = new NativeExecution(ref this.CordovaBrowser); 
        }

        private void ShowLoading()
        {
            _loading.ShowLoading("");
        }

        private void AppClosing(object sender, Microsoft.Phone.Shell.ClosingEventArgs e)
        {
        }

        /// <summary>
        /// Sends the page a "pause" event through its CordovaCommandResult function. If the page
        /// cannot take it, the failure is ignored.
        /// </summary>
        private void AppDeactivated(object sender, Microsoft.Phone.Shell.DeactivatedEventArgs e)
        {
            try
            {
                CordovaBrowser.InvokeScript("CordovaCommandResult", "pause");
            }
            catch (System.Exception)
            {
            }
        }

        private void AppLaunching(object sender, Microsoft.Phone.Shell.LaunchingEventArgs e)
        {
        }

        /// <summary>
        /// Sends the page a matching "resume" event when the application is activated again.
        /// </summary>
        private void AppActivated(object sender, Microsoft.Phone.Shell.ActivatedEventArgs e)
        {
            try
            {
                CordovaBrowser.InvokeScript("CordovaCommandResult", "resume");
            }
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        /// Runs its setup on the first Loaded only. Any exception inside the try skips the
        /// navigation and leaves IsBrowserInitialized false, so a later Loaded event tries the
        /// whole setup again.
        /// </summary>
        private void GapBrowser_Loaded(object sender, RoutedEventArgs e)
        {
            if (DesignerProperties.IsInDesignTool) return;
 
            if (IsBrowserInitialized == true) return;

            this.domStorageHelper = new WP7CordovaClassLib.DOMStorageHelper(this.CordovaBrowser);

            try
            {
                string deviceid = "";

                // Keeps one stable device id in DeviceID.txt. If the file is missing or
                // unreadable, a new GUID is used instead. The file is rewritten on every setup
                // either way, so an id read once survives later runs.
                using (IsolatedStorageFile iso = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    try
                    {
                        using (IsolatedStorageFileStream isoStream = new IsolatedStorageFileStream("DeviceID.txt", FileMode.Open, FileAccess.Read, iso))
                        {
                            using (StreamReader sr = new StreamReader(isoStream))
                            {
                                deviceid = sr.ReadLine();
                            }
                        }
                    }
                    catch (System.Exception)
                    {
                        deviceid = System.Guid.NewGuid().ToString();
                    }

                    using (var isoStream = new IsolatedStorageFileStream("DeviceID.txt", FileMode.Create, FileAccess.Write, iso))
                    {
                        using (var writer = new StreamWriter(isoStream))
                        {
                            writer.Write(deviceid);
                        }
                    }
                }

                StreamResourceInfo sri1 = null;
                // CordovaSourceDictionary.xml lists each bundled web file as a FilePath element
                // with a Value attribute. Each listed resource is copied into isolated storage so
                // the browser can load it from there.
                sri1 = Application.GetResourceStream(new Uri("CordovaSourceDictionary.xml", UriKind.Relative));

                if (sri1 != null)
                {
                    XDocument doc;
                    using (StreamReader sr1 = new StreamReader(sri1.Stream))
                    {
                        doc = XDocument.Parse(sr1.ReadToEnd());
                    }
                    var names =
                        from results in doc.Descendants("FilePath")
                        select new { path = (string)results.Attribute("Value") };

                    using (IsolatedStorageFile iso = IsolatedStorageFile.GetUserStoreForApplication())
                    {
                        foreach (var t in names)
                        {
                            StreamResourceInfo sri = null;

                            sri = Application.GetResourceStream(new Uri(t.path, UriKind.Relative));

                            if (sri != null)
                            {
                                using (BinaryReader br = new BinaryReader(sri.Stream))
                                {
                                    byte[] data = br.ReadBytes((int)sri.Stream.Length);
                                    // The folder is AppRoot plus the path up to its last
                                    // separator; for a path of "www\index.html" it is AppRoot +
                                    // "www". The folder is created before the file is opened.
                                    string folder = AppRoot + t.path.Substring(0, t.path.LastIndexOf(System.IO.Path.DirectorySeparatorChar));
                                    if (!iso.DirectoryExists(folder))
                                    {
                                        iso.CreateDirectory(folder);
                                    }

                                    // FileMode.Create replaces any copy from an earlier run, so
                                    // the stored files always match the bundled ones.
                                    using (var isoStream = iso.OpenFile(AppRoot + t.path, System.IO.FileMode.Create))
                                    {
                                        using (var writer = new BinaryWriter(isoStream))
                                        {
                                            writer.Write(data);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                // Navigation happens only after every listed file has been copied, so the start
                // page finds its scripts already in place.
                CordovaBrowser.Navigate(StartPageUri);
                IsBrowserInitialized = true;
            }
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        /// Attaches the back-key handler to the page currently shown in the root frame. It also
        /// creates orientationHelper, which GapBrowser_ScriptNotify relies on for "Orientation"
        /// messages.
        /// </summary>
        private void AttachHardwareButtonHandlers()
        {
            PhoneApplicationFrame frame = System.Windows.Application.Current.RootVisual as PhoneApplicationFrame;
            if (frame != null)
            {
                PhoneApplicationPage page = frame.Content as PhoneApplicationPage;
                if (page != null)
                {
                    page.BackKeyPress += new EventHandler<System.ComponentModel.CancelEventArgs>(page_BackKeyPress);
                    this.orientationHelper = new OrientationHelper(CordovaBrowser, page);
                }
            } 
        }

        /// <summary>
        /// If the page took over the back key, the page is sent "backbutton" and the system back is
        /// cancelled. Otherwise, with history [A, B] (B on top), B is popped, A is peeked and
        /// opened, and the back is cancelled. With one entry or none, the back is left to the
        /// phone.
        /// </summary>
        private void page_BackKeyPress(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (this.OverrideBackButton)
            {
                try
                {
                    this.CordovaBrowser.InvokeScript("CordovaCommandResult", "backbutton");
                    e.Cancel = true;
                }
                catch (System.Exception ex)
                {
                    System.Console.WriteLine("Exception while invoking backbutton into cordova view: " + ex.Message);
                }
            }
            else
            {
                // do default
                try
                {
                    PageDidChange = false;
                    if (history.Count > 1)
                    {
                        history.Pop();
                        Uri front = history.Peek();
                        IsBackButtonPressed = true;
                        CordovaBrowser.Navigate(front);
                        e.Cancel = true;
                    }
                }
                catch (System.Exception)
                {
                    // If the history navigation fails, the back is not cancelled, so the phone's
                    // default back still happens.
                    e.Cancel = false;
                }
            }
        }

        /// <summary>
        /// Runs on every completed page load. It hides the loading indicator, reads the viewport
        /// meta tag, fires Cordova's onNativeReady channel and runs the extra script from
        /// App.ReplaceHtmlTag. Each script call has its own try, so a failure in one does not stop
        /// the other.
        /// </summary>
        private void GapBrowser_LoadCompleted(object sender, NavigationEventArgs e)
        {
            //隐藏loading
            _loading.Visibility = System.Windows.Visibility.Collapsed;

            ParseViewportMeta();

            string callBack = "(function(){ cordova.require('cordova/channel').onNativeReady.fire()})();";
            try
            {
                this.CordovaBrowser.InvokeScript("execScript", new string[] { callBack });
            }
            catch (System.Exception)
            {
            }

            try
            {
                this.CordovaBrowser.InvokeScript("execScript", new string[] { App.ReplaceHtmlTag() });
            }
            catch (System.Exception)
            {
            }

            // The fade-in animation plays only while the browser is still transparent, which in
            // practice means the first load.
            if (this.CordovaBrowser.Opacity < 1)
            {
                this.CordovaBrowser.Opacity = 1;
                this.RotateIn.Begin();
            }

            if (border == null)
            {
                // Goes down five levels of the browser's template, always taking the first child,
                // to reach the inner Border that receives touch input.
                var stage0 = VisualTreeHelper.GetChild(CordovaBrowser, 0);
                var stage1 = VisualTreeHelper.GetChild(stage0, 0);
                var stage2 = VisualTreeHelper.GetChild(stage1, 0);
                var stage3 = VisualTreeHelper.GetChild(stage2, 0);
                border = VisualTreeHelper.GetChild(stage3, 0) as Border;

                border.ManipulationStarted += new EventHandler<ManipulationStartedEventArgs>(Border_ManipulationStarted);
                border.ManipulationDelta += new EventHandler<ManipulationDeltaEventArgs>(Border_ManipulationDelta);
                border.ManipulationCompleted += new EventHandler<ManipulationCompletedEventArgs>(Border_ManipulationCompleted);
                border.DoubleTap += new EventHandler<System.Windows.Input.GestureEventArgs>(Border_DoubleTap);
                border.Hold += new EventHandler<System.Windows.Input.GestureEventArgs>(Border_Hold);
                border.MouseLeftButtonDown += new MouseButtonEventHandler(Border_MouseLeftButtonDown);
            }
        }

        public string PageFrom { get; set; }

        /// <summary>
        /// Every navigation clears childZID first. An address split on ':' into more than two parts
        /// whose first part is "about" is cancelled and handled as a native action. Any other
        /// address shows the loading indicator and is recorded in history, unless it is the target
        /// of a back navigation.
        /// </summary>
        private void GapBrowser_Navigating(object sender, NavigatingEventArgs e)
        {
            PageDidChange = true;

            childZID = 0;

            string uri = e.Uri.ToString();

            string[] urlArray = uri.Split(new char[] { ':' });

            // Only about: links (about:actionitem:12) are actions; an address with a port or a
            // colon in its path or query is an ordinary page.
            if (urlArray.Length > 2 && string.Equals(urlArray[0], "about"))
            {
                e.Cancel = true;
                // "actionitems" and "actiongroup" are compared exactly. For "about:actiongroup:7",
                // childZID becomes 7 and the items for that ZID are shown.
                if (string.Equals(urlArray[1], "actionitems") || string.Equals(urlArray[1], "actiongroup"))
                {
                    childZID = Parse.ParseInt(urlArray[2]);
                    UIControlShow.GetActionItemsByZID(this.ApplicationPage, childZID, 0, this.PageFrom);
                }
                else if (string.Equals(urlArray[1].ToLower(), "actionitem"))
                {
                    // "actionitem" is compared in lower case. A numeric third part is passed on
                    // alone; anything else passes the whole address on.
                    if (StringFun.IsNumber(urlArray[2]))
                    {
                        UIControlShow.ReturnNewActionItem(this.ApplicationPage, urlArray[2], 2, 0, this.PageFrom);
                    }
                    else
                    {
                        UIControlShow.ReturnNewActionItem(this.ApplicationPage, uri, 0, 0, this.PageFrom);
                    }
                }
            }
            else
            {
                ShowLoading();

                // A back navigation clears the flag here instead of pushing, so history stays [A]
                // after going back from B.
                if (IsBackButtonPressed == false)
                {
                    history.Push(e.Uri);
                }
                else
                {
                    IsBackButtonPressed = false;
                }
            }
        }

        /// <summary>
        /// Messages are routed by prefix: "DOMStorage" goes to the storage helper, "Orientation"
        /// goes to the orientation helper, and everything else is parsed as a Cordova command. A
        /// message that fails to parse is dropped.
        /// </summary>
        private void GapBrowser_ScriptNotify(object sender, NotifyEventArgs e)
        {
            string commandResultString = e.Value;
            if (commandResultString.IndexOf("DOMStorage")==0){
                domStorageHelper.HandleStorageCommand(commandResultString);
                return;
            }

            if (commandResultString.IndexOf("Orientation") == 0)
            {
                orientationHelper.HandleCommand(commandResultString);
                return;
            }
            
            CordovaCommandCall commandCallParams = CordovaCommandCall.Parse(commandResultString);

            if (commandCallParams == null) return;

            if (commandCallParams.Service == "CoreEvents")
            {
                switch (commandCallParams.Action.ToLower())
                {
                    case "overridebackbutton":
                        string value = commandCallParams.Args;
                        // Only the argument "true", in any case, turns the override on; null,
                        // empty or any other value turns it off.
                        this.OverrideBackButton = value != null && value.Length > 0 && value.ToLower() == "true";
                        break;
                }
            }
            else
            {
               this.nativeExecution.ProcessCommand(commandCallParams); // Calls native methods.
            }
        }

        private void GapBrowser_Unloaded(object sender, RoutedEventArgs e)
        {
        }

        private void GapBrowser_NavigationFailed(object sender, System.Windows.Navigation.NavigationFailedEventArgs e)
        {
        }

        private void GapBrowser_Navigated(object sender, NavigationEventArgs e)
        {
        }

        /// <summary>
        /// Restored to these defaults, and then overridden from the page's viewport meta tag, on
        /// each call to ParseViewportMeta.
        /// </summary>
        double maxScale = 2.0, minScale = 0.5;
        bool userScalable = true;

        /// <summary>
        /// Calls the page's onNativeMouseEvent with the event name and coordinates. It returns the
        /// page's answer read as a boolean. A reply that is not "true" or "false", or a failed
        /// call, gives false.
        /// </summary>
        private bool InvokeSimulatedMouseEvent(string eventName, Point pos)
        {
            bool result = false;
            try
            {
                string validEvent = CordovaBrowser.InvokeScript("onNativeMouseEvent", eventName, pos.X.ToString(), pos.Y.ToString()) as string;
                if (Boolean.TryParse(validEvent, out result))
                {
                    return result;
                }
            }
            catch (System.Exception)
            {
                // assume the page is no there any more
            }
            return result;
        }

        void Border_Hold(object sender, System.Windows.Input.GestureEventArgs e)
        {
            e.Handled = true;
        }

        void Border_DoubleTap(object sender, System.Windows.Input.GestureEventArgs e)
        {
            e.Handled = true;
        }

        public bool ScrollDisabled { get; set; }

        /// <summary>
        /// The move and up handlers are attached only while the finger is down;
        /// Border_MouseLeftButtonUp removes them again.
        /// </summary>
        void Border_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            border.MouseMove += new MouseEventHandler(Border_MouseMove);
            border.MouseLeftButtonUp += new MouseButtonEventHandler(Border_MouseLeftButtonUp);

            firstMouseMove = true;

            Point pos = e.GetPosition(CordovaBrowser);

            InvokeSimulatedMouseEvent("mousedown", pos);
        } 

        bool firstMouseMove;

        int childZID;

        void Border_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            Point pos = e.GetPosition(CordovaBrowser);
            bool scrollNeeded = InvokeSimulatedMouseEvent("mousemove", pos);
            // While firstMouseMove is set, the page's answer to the move decides whether native
            // scrolling is disabled for the rest of this touch.
            if (firstMouseMove)
                this.ScrollDisabled = scrollNeeded;
        }

        void Border_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // A new delegate for the same method and target compares equal, so these lines detach
            // the handlers attached on mouse down.
            border.MouseMove -= new MouseEventHandler(Border_MouseMove);
            border.MouseLeftButtonUp -= new MouseButtonEventHandler(Border_MouseLeftButtonUp);
            Point pos = e.GetPosition(CordovaBrowser);
            // The release counts as handled only if the page's mouseup answer was true. Scrolling
            // is re-enabled for the next touch.
            e.Handled = InvokeSimulatedMouseEvent("mouseup", pos);
            ScrollDisabled = false;
        }

        /// <summary>
        /// While the page has claimed the touch, any manipulation is ended as soon as it starts, so
        /// the browser does not scroll.
        /// </summary>
        void Border_ManipulationStarted(object sender, System.Windows.Input.ManipulationStartedEventArgs e)
        {
            if (this.ScrollDisabled)
            {
                e.Handled = true;
                e.Complete();
            }
        }

        void Border_ManipulationDelta(object sender, System.Windows.Input.ManipulationDeltaEventArgs e)
        {

            // A pinch (any scale change) is stopped when the page has claimed the touch or the
            // viewport forbids user scaling. A pan (any translation) is stopped only when the page
            // has claimed the touch.
            if (this.ScrollDisabled || !this.userScalable)
            {
                if (e.DeltaManipulation.Scale.X != 0 || e.DeltaManipulation.Scale.Y != 0)
                {
                    e.Handled = true;
                    e.Complete();
                }
            }

            if (this.ScrollDisabled)
            {
                if (e.DeltaManipulation.Translation.X != 0 || e.DeltaManipulation.Translation.Y != 0)
                {
                    e.Handled = true;
                    e.Complete();
                }
            }
        }

        void Border_ManipulationCompleted(object sender, System.Windows.Input.ManipulationCompletedEventArgs e)
        {
            // When user scaling is off, a gesture that ends with pinch velocity is marked handled,
            // so the browser does not keep zooming from its momentum.
            if (userScalable == false)
            {
                if (e.FinalVelocities != null)
                {
                    if (e.FinalVelocities.ExpansionVelocity.X != 0 || e.FinalVelocities.ExpansionVelocity.Y != 0)
                    {
                        e.Handled = true;
                    }
                }
            }
        }

        /// <summary>
        /// Reads the viewport meta tag's content and splits it on spaces, commas and semicolons
        /// into name=value pairs. For "width=device-width, user-scalable=no" it finds user-scalable
        /// "no", so userScalable is false. userScalable is true only for the exact value "yes".
        /// </summary>
        private void ParseViewportMeta()
        {
            string getMetaContents = "(function() { return document.querySelector('meta[name=viewport]').content; })()";
            try
            {
                string viewport = CordovaBrowser.InvokeScript("eval", getMetaContents) as string;

                string[] arrayItems = viewport.Split(new char[] { ' ', ',', ';' }, StringSplitOptions.RemoveEmptyEntries);

                var viewportItems = new Dictionary<string, string>();
                foreach (string item in arrayItems)
                {
                    string[] nameValuePair = item.Split('=');
                    // A pair without '=', or a name that appears twice, throws here. The catch
                    // then ends parsing, and fields not yet reached keep their earlier values.
                    viewportItems.Add(nameValuePair[0], nameValuePair[1]);
                }

                // defaults are https://developer.mozilla.org/en/Mobile/Viewport_meta_tag
                userScalable = false;
                if (viewportItems.ContainsKey("user-scalable"))
                {
                    userScalable = viewportItems["user-scalable"] == "yes";
                }

                maxScale = 2.0;
                if (viewportItems.ContainsKey("maximum-scale"))
                {
                    maxScale = Double.Parse(viewportItems["maximum-scale"]);
                }

                minScale = 0.5;
                if (viewportItems.ContainsKey("minimum-scale"))
                {
                    minScale = Double.Parse(viewportItems["minimum-scale"]);
                }
            }
            catch (System.Exception)
            {
                // no meta tag defined
            }
        }
    }
}
