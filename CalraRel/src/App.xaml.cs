using System;
using System.Diagnostics;
using System.Resources;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using ZENDENEX.API.objects;
using ZENDENEX.FUNC;
using System.IO.IsolatedStorage;
using System.Text;
using IsolatedStorage = ZENDENEX.API.objects.IsolatedStorage;

namespace CalraRel
{
    public partial class App : Application
    {
        //储存指定名称（开启程序次数[标志是否是机器第一开机启动]等）
        private StorageKey storageKey;
        private IsolatedStorage isolatedStorage;

        private string urlParams = string.Empty;
        private string apiHeader = string.Empty;

        public static ZENDENEX.MODEL.Item _Item { get; set; }
        public static ZENDENEX.MODEL.Basic.ActionItem _ActionItem { get; set; }
        public static bool IsLowProfileDevice { get; set; }
        public static bool IsNewInstall { get; set; }

        //刷新按钮的动作
        public static ZENDENEX.MODEL.Basic.ActionItem _RefreshActionItem { get; set; }

        /// <summary>
        /// Provides easy access to the root frame of the Phone Application.
        /// </summary>
        /// <returns>The root frame of the Phone Application.</returns>
        public PhoneApplicationFrame RootFrame { get; private set; }

        /// <summary>
        /// Constructor for the Application object.
        /// </summary>
        public App()
        {
            storageKey = new StorageKey();
            isolatedStorage = new IsolatedStorage();

            // Global handler for uncaught exceptions.
            UnhandledException += Application_UnhandledException;

            // Hide graphics profiling information while debugging.
            if (Debugger.IsAttached)
            {
                // Turn off the frame rate counters.
                Application.Current.Host.Settings.EnableFrameRateCounter = false;
            }

            // Standard Silverlight initialization
            InitializeComponent();

            // Phone-specific initialization
            InitializePhoneApplication();

            try
            {
                // Query string fragments built from application resources; each begins with "&" so
                // it can be appended to a base URL. A missing resource is added as an empty value.
                urlParams += "&ShowMode=" + Application.Current.Resources["ShowMode"];
                urlParams += "&Version=" + Application.Current.Resources["Version"];
                urlParams += "&UID=" + Application.Current.Resources["UID"];
                urlParams += "&SoftID=" + Application.Current.Resources["SoftID"];
                urlParams += "&SoftVersion=" + Application.Current.Resources["SoftVersion"];
                urlParams += "&Encode=" + Application.Current.Resources["Encode"];
                urlParams += "&Gzip=" + Application.Current.Resources["Gzip"];
                urlParams += "&CorpID=" + Application.Current.Resources["CorpID"];
                urlParams += "&HL=" + Application.Current.Resources["HL"];
                urlParams += "&MID=" + Application.Current.Resources["MID"];
                urlParams += "&LatLon=" + Application.Current.Resources["LatLon"];
                urlParams += "&Ability=" + Application.Current.Resources["Ability"];
                urlParams += "&NoEncodeURL=" + Application.Current.Resources["NoEncodeURL"];
                urlParams += "&HtmlEncode=" + Application.Current.Resources["HtmlEncode"];
                urlParams += "&ShowBR=" + Application.Current.Resources["ShowBR"];
                urlParams += "&TextHtml=" + Application.Current.Resources["TextHtml"];
                urlParams += "&DevName=" + Application.Current.Resources["DevName"];
                urlParams += "&BZID=" + Application.Current.Resources["BZID"];
                urlParams += "&MarketID=" + Application.Current.Resources["MarketID"];
                urlParams += "&SCID=" + Application.Current.Resources["SCID"];
                urlParams += "&PlusStr=" + Application.Current.Resources["PlusStr"];
                urlParams += "&OrgSort=" + Application.Current.Resources["OrgSort"];
                urlParams += "&CType=" + Application.Current.Resources["CType"];
                // The device id is written in Base64, so the value is URL-encoded for its "+", "/" and "=".
                urlParams += "&IMEI=" + System.Net.HttpUtility.UrlEncode(GetDeviceUniqueId());
                apiHeader = (Application.Current.Resources["APIHeader"]).ToString();
                // The API header and URL parameters are saved in isolated storage so that other
                // code can read them later; only IsolatedStorageException is caught here.
                isolatedStorage.WirteIsolatedStorageSetting(storageKey.APIHeadKey, apiHeader, true);
                isolatedStorage.WirteIsolatedStorageSetting(storageKey.URLParamsKey, urlParams, true);

                // DeviceTotalMemory is reported in bytes. Below 200 MB the device is treated as
                // low profile; for example, 268435456 bytes is 256 MB, which is not low profile.
                long totalMemory = (long)Microsoft.Phone.Info.DeviceExtendedProperties.GetValue("DeviceTotalMemory");
                long totalMemoryMB = totalMemory / (1024 * 1024);

                if (totalMemoryMB < 200)
                {
                    IsLowProfileDevice = true;
                }
                else
                {
                    IsLowProfileDevice = false;
                }
            }
            catch (IsolatedStorageException)
            {
            }
        }

        /// <summary>
        /// Reads the memory counters into locals and does nothing else with them.
        /// </summary>
        private void timer_Tick(object sender, EventArgs e)
        {
            //设备物理内存数量
            long totalMemory = (long)Microsoft.Phone.Info.DeviceExtendedProperties.GetValue("DeviceTotalMemory");

            //应用程序正在使用的回收前内存量
            long usingMemory = (long)Microsoft.Phone.Info.DeviceExtendedProperties.GetValue("ApplicationCurrentMemoryUsage");

            // 应用程序使用的最大回收前内存量
            long maxMemory = (long)Microsoft.Phone.Info.DeviceExtendedProperties.GetValue("ApplicationPeakMemoryUsage");
        }

        // Code to execute when the application is launching (eg, from Start)
        // This code will not execute when the application is reactivated
        private void Application_Launching(object sender, LaunchingEventArgs e)
        {
            // A stored count above zero means the app has run before. On the first run the flag is
            // written, so only that launch sees IsNewInstall as true.
            if (Parse.ParseInt(isolatedStorage.ReadIsolatedStorageSetting(storageKey.CheckNewInstallKey)) > 0)
            {
                IsNewInstall = false;
            }
            else
            {
                IsNewInstall = true;
                isolatedStorage.WirteIsolatedStorageSetting(storageKey.CheckNewInstallKey, 1, true);
            }
        }

        // Code to execute when the application is activated (brought to foreground)
        // This code will not execute when the application is first launched
        private void Application_Activated(object sender, ActivatedEventArgs e)
        {
            if (e.IsApplicationInstancePreserved)
            { }
        }

        // Code to execute when the application is deactivated (sent to background)
        // This code will not execute when the application is closing
        private void Application_Deactivated(object sender, DeactivatedEventArgs e)
        {
        }

        // Code to execute when the application is closing (eg, user hit Back)
        // This code will not execute when the application is deactivated
        private void Application_Closing(object sender, ClosingEventArgs e)
        {
        }

        // Code to execute if a navigation fails
        private void RootFrame_NavigationFailed(object sender, NavigationFailedEventArgs e)
        {
            if (Debugger.IsAttached)
            {
                Debugger.Break();
            }
        }

        // Code to execute on Unhandled Exceptions
        private void Application_UnhandledException(object sender, ApplicationUnhandledExceptionEventArgs e)
        {
            // QuitException is let through without breaking into the debugger, so the exception
            // thrown by Quit ends the app.
            if (e.ExceptionObject is QuitException)
            {
                return;
            }

            if (Debugger.IsAttached)
            {
                // An unhandled exception has occurred; break into the debugger
                Debugger.Break();
            }
        }

        /// <summary>
        /// 判断是否登陆以及Timeout未因时间过长导致时间不匹配而验证失败
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private bool islogin = false;
        /// <summary>
        /// Only navigation to MainPage is checked. The first such navigation is cancelled and sent
        /// again after the check, and islogin lets the second attempt through.
        /// </summary>
        private void RootFrame_Navigating(object sender, NavigatingCancelEventArgs e)
        {
            if (!e.Uri.ToString().Contains("/MainPage.xaml")) return;

            //检测是否已登录过，若没是主程序，则跳转到登录界面
            if (islogin) return;

            //取消原来跳转动作
            e.Cancel = true;

            //获取用户配置的默认账户登录
            string encryptUserInfo = isolatedStorage.ReadIsolatedStorageSetting(storageKey.EncryptUserInfoKey) == null
                                   ? string.Empty : isolatedStorage.ReadIsolatedStorageSetting(storageKey.EncryptUserInfoKey).ToString();

            // Navigation is started again through the dispatcher, because a new navigation cannot
            // begin inside the handler of the one being cancelled.
            RootFrame.Dispatcher.BeginInvoke(() =>
            {
                if (!string.IsNullOrEmpty(encryptUserInfo))
                {
                    islogin = true;
                    RootFrame.Navigate(e.Uri);
                }
                else
                {
                    RootFrame.Navigate(new Uri("/Login/Login.xaml", UriKind.Relative));
                }
            });
        }

        #region Phone application initialization

        // Avoid double-initialization
        private bool phoneApplicationInitialized = false;

        // Do not add any additional code to this method
        private void InitializePhoneApplication()
        {
            if (phoneApplicationInitialized)
                return;

            // Create the frame but don't set it as RootVisual yet; this allows the splash
            // screen to remain active until the application is ready to render.
            RootFrame = new TransitionFrame();
            RootFrame.Navigated += CompleteInitializePhoneApplication;
            RootFrame.Navigating += RootFrame_Navigating;
            RootFrame.NavigationFailed += RootFrame_NavigationFailed;

            // Ensure we don't initialize again
            phoneApplicationInitialized = true;
        }

        private void CompleteInitializePhoneApplication(object sender, NavigationEventArgs e)
        {
            // Set the root visual to allow the application to render
            if (RootVisual != RootFrame)
                RootVisual = RootFrame;

            // Remove this handler since it is no longer needed
            RootFrame.Navigated -= CompleteInitializePhoneApplication;
        }
        #endregion

        #region 平台扩展
        /// <summary>
        /// 使用此方法终止自己的应用程序
        /// </summary>
        /// <example>
        /// App.Quit();
        /// </example>
        public static void Quit()
        {
            // Exits by raising an exception that is never caught; the unhandled exception handler
            // returns quietly for this type.
            throw new QuitException();
        }
        private class QuitException : Exception { }

        /// <summary>
        /// 获取设备的UniqueId
        /// </summary>
        /// <returns></returns>
        private string GetDeviceUniqueId()
        {
            object uniqueId = Microsoft.Phone.Info.DeviceExtendedProperties.GetValue("DeviceUniqueId");

            // Casts straight to byte[]; if the property is unavailable, the null value makes
            // Convert.ToBase64String throw.
            byte[] b = (byte[])uniqueId;
            return Convert.ToBase64String(b);
        }

        //借助jQuery将html中的action链接替换为about:前缀的链接
        public static string jQueryReplaceHtmlTag()
        {
            StringBuilder strJs = new StringBuilder();
            // Page script that runs every 2 seconds once jQuery is present and rewrites links that
            // start with "action" to the "about:" scheme. "actionitem" is only replaced at the start
            // of the link, so it does not match again inside "about:actionitems:".
            strJs.Append("setInterval(function () { if (window.jQuery()) {$('a').each(function () { var oldhref = $(this).attr('href'); if (oldhref.substring(0, 6) == 'action') { var newhref = oldhref.replace('actiongroup', 'about:actiongroup:').replace('actionitems','about:actionitems:').replace(/^actionitem/,'about:actionitem:');$(this).attr('href', newhref);} });}}, 2000);");
            return strJs.ToString();
        }

        //原生平台支持UriScheme
        public static string ReplaceHtmlTag()
        {
            StringBuilder strTab = new StringBuilder();
            // The native DOM version replaces "actionitem:" before "actionitems:". Because
            // "actionitems:" does not contain "actionitem:", the order does not matter here.
            strTab.Append("setInterval(function(){ var arry = document.getElementsByTagName(\"a\"); if (arry.length > 0) { for (var i = 0; i < arry.length; i++) { var oldhref = arry[i].href; if (oldhref.substring(0, 6) == 'action') { var newhref = oldhref.replace('actiongroup:', 'about:actiongroup:').replace('actionitem:', 'about:actionitem:').replace('actionitems:', 'about:actionitems:');arry[i].href = newhref; } } } },2000); ");
            return strTab.ToString();
        }
        #endregion
    }
}
