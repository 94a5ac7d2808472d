/*
 * Scans QR codes from the camera preview and opens what they point to. Once the camera is
 * initialized, a timer decodes the luminance of the preview buffer four times a second. Each
 * decoded URL is offered to the user once. A share address carrying an AIID is looked up on the
 * server and opened as the shared action item. Any other URL opens as a plain action item.
 */
using System;
using System.Collections.ObjectModel;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using Microsoft.Devices;
using Microsoft.Phone.Controls;
using com.google.zxing;
using com.google.zxing.common;
using com.google.zxing.qrcode;
using ZENDENEX.API.http;
using ZENDENEX.FUNC;
using ZENDENEX.MODEL;
using ZENDENEX.MODEL.Basic;
using ZENDENEX.API.objects;
using CalraRel.Controls.UIControl;
using ZENDENEX.API;

namespace CalraRel.show
{
    public partial class QRCode : PhoneApplicationPage
    {
        /// <summary>
        /// Ticks every 250 ms on the dispatcher thread. It is started only from
        /// OnPhotoCameraInitialized, after _luminance and _reader exist, and stopped on back and on
        /// leaving the page.
        /// </summary>
        readonly DispatcherTimer _timer;
        /// <summary>
        /// URLs already offered during this visit; cleared in OnNavigatedTo.
        /// </summary>
        readonly ObservableCollection<string> _matches;
        PhoneApplicationFrame mainFrame = System.Windows.Application.Current.RootVisual as PhoneApplicationFrame;
        string applicationName = string.Empty;

        PhotoCameraLuminanceSource _luminance;
        QRCodeReader _reader;
        PhotoCamera _photoCamera;

        public string aiid = string.Empty;
        string pagePath = "/show/QRCode.xaml";

        public QRCode()
        {
            InitializeComponent();

            // The page, and the preview rectangle inside it, are sized to the full host content so
            // the camera preview fills the screen.
            Width = Application.Current.Host.Content.ActualWidth;
            Height = Application.Current.Host.Content.ActualHeight;
            _previewRect.Width = Width;
            _previewRect.Height = Height;

            _matches = new ObservableCollection<string>();

            _timer = new DispatcherTimer();
            _timer.Interval = TimeSpan.FromMilliseconds(250);
            _timer.Tick += (o, arg) => ScanPreviewBuffer();
        }
        
        /// <summary>
        /// Copies the Y plane of the preview into the luminance source and decodes it with a hybrid
        /// binarizer. A ReaderException, which includes the case of no code in view, is ignored
        /// until the next tick. The result is queued on the dispatcher, not shown inside the tick.
        /// </summary>
        void ScanPreviewBuffer()
        {
            try
            {
                _photoCamera.GetPreviewBufferY(_luminance.PreviewBufferY);
                var binarizer = new HybridBinarizer(_luminance);
                var binBitmap = new BinaryBitmap(binarizer);
                var result = _reader.decode(binBitmap);
                Dispatcher.BeginInvoke(() => DisplayResult( result.Text));
            }
            catch (ReaderException) { }
        }

        void DisplayResult(string text )
        {
            // Codes that are empty or not recognised as URLs are ignored without feedback, and a
            // code already asked about is not asked about again until the page is shown anew.
            if (!string.IsNullOrEmpty(text) && StringFun.IsURL(text) && !_matches.Contains(text))
            {
                _matches.Add(text);
                MessageBoxResult messageBox = MessageBox.Show("您是否要打开" + text + "链接?", applicationName, MessageBoxButton.OKCancel);

                if (messageBox == MessageBoxResult.OK)
                {
                    // The pattern captures the digits of the AIID query value of a share address.
                    // A match is looked up through LoadData; any other URL becomes a new
                    // ActionItem of type 101 with the URL-encoded text as SourceID.
                    System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex("http://s\\d+\\.zendenex\\.cn/\\?AIID=(?<aiid>\\d+)", System.Text.RegularExpressions.RegexOptions.Compiled | System.Text.RegularExpressions.RegexOptions.IgnoreCase);

                    if (regex.IsMatch(text))
                    {
                        aiid = regex.Match(text).Result("${aiid}");
                        LoadData();
                    }
                    else
                    {
                        ActionItem m = new ActionItem();
                        m.ActionName = "二维码扫描";
                        m.SourceID = HttpUtility.UrlEncode(text);
                        m.ActionType = 101;

                        PageNavigation.PageNavigate(this, m, pagePath);
                    }
                }
            }
        }

        /// <summary>
        /// Without a connection it shows an error and stops. Otherwise it posts to the share URL
        /// for the current aiid, and ActionResult receives the reply. Errors thrown while starting
        /// the request are shown as messages.
        /// </summary>
        void LoadData()
        {
            try
            {
                if (NetConnection.HaveConnection())
                {
                    API api = new API();
                    api.Url = URLList.ShareActionItem(aiid);
                    api.APIDelegateProperty = new API.APIDelegate(ActionResult);
                    api.PostFile();
                }
                else
                {
                    MessageBox.Show(Message.ReturnErrorInfo(0), applicationName, MessageBoxButton.OK);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, applicationName, MessageBoxButton.OK);
            }
        }

        /// <summary>
        /// A successful reply carries the item as newline-separated fields, and at least ten are
        /// required. For example, fields 0, 1, 2 and 9 are read as ZID, ActionID, ActionType and
        /// UIControl. Every failure branch offers OK to call LoadData again with the same aiid.
        /// </summary>
        void ActionResult(string strXML)
        {
            if (!string.IsNullOrEmpty(strXML))
            {
                ShareActionItem shareActionItem = LoadXML.ReturnShareActionItem(strXML);

                if (shareActionItem != null)
                {
                    if (shareActionItem.statusInfo != null)
                    {
                        if (shareActionItem.statusInfo.Status)
                        {
                            string[] actionAry = shareActionItem.ActionItem.Split('\n');

                            if (actionAry.Length > 9)
                            {
                                ActionItem m = new ActionItem();
                                m.ZID = StringFun.GetQueryInt(actionAry[0]);
                                m.ActionID = StringFun.GetQueryInt(actionAry[1]);
                                m.ActionType = StringFun.GetQueryInt(actionAry[2]);
                                m.ActionName = actionAry[3];
                                m.SourceID = actionAry[4];
                                m.DefaultAction = Parse.ParseBool(actionAry[5]);
                                m.Description = actionAry[6];
                                m.ActionParam = actionAry[7];
                                m.IMG = actionAry[8];
                                m.UIControl = StringFun.GetQueryInt(actionAry[9]);

                                PageNavigation.PageNavigate(this, m, pagePath);
                            }
                            else
                            {
                                MessageBox.Show("二维码内容为空!", applicationName, MessageBoxButton.OK);
                            }
                        }
                        else
                        {
                            MessageBoxResult messageBox = MessageBox.Show(shareActionItem.statusInfo.ReturnCode + Message.ReturnErrorInfo(1), applicationName, MessageBoxButton.OKCancel);

                            if (messageBox == MessageBoxResult.OK)
                            {
                                LoadData();
                            }
                        }
                    }
                    else
                    {
                        MessageBoxResult messageBox = MessageBox.Show(Message.ReturnErrorInfo(2), applicationName, MessageBoxButton.OKCancel);

                        if (messageBox == MessageBoxResult.OK)
                        {
                            LoadData();
                        }
                    }
                }
                else
                {
                    MessageBoxResult messageBox = MessageBox.Show(Message.ReturnErrorInfo(2), applicationName, MessageBoxButton.OKCancel);

                    if (messageBox == MessageBoxResult.OK)
                    {
                        LoadData();
                    }
                }
            }
            else
            {
                MessageBoxResult messageBox = MessageBox.Show(Message.ReturnErrorInfo(3), applicationName, MessageBoxButton.OKCancel);

                if (messageBox == MessageBoxResult.OK)
                {
                    LoadData();
                }
            }
        }

        /// <summary>
        /// A new PhotoCamera is created on every visit because OnNavigatedFrom disposes the
        /// previous one. Scanning starts only after its Initialized event.
        /// </summary>
        protected override void OnNavigatedTo(System.Windows.Navigation.NavigationEventArgs e)
        {
            applicationName = Application.Current.Resources["ApplicationName"].ToString();
            _matches.Clear();

            _photoCamera = new PhotoCamera();
            _photoCamera.Initialized += OnPhotoCameraInitialized;
            _previewVideo.SetSource(_photoCamera);

            // focus the camera on shutter button half-press
            CameraButtons.ShutterKeyHalfPressed += OnShutterKeyHalfPressed;

            base.OnNavigatedTo(e);
        }
        

        void OnShutterKeyHalfPressed(object sender, EventArgs e)
        {
            _photoCamera.Focus();
        }

        /// <summary>
        /// The luminance buffer is sized to the preview resolution, so that GetPreviewBufferY fills
        /// it exactly. The rotation of the preview and the start of the timer are handed to the
        /// dispatcher.
        /// </summary>
        void OnPhotoCameraInitialized(object sender, CameraOperationCompletedEventArgs e)
        {
            int width = Convert.ToInt32(_photoCamera.PreviewResolution.Width);
            int height = Convert.ToInt32(_photoCamera.PreviewResolution.Height);

            _luminance = new PhotoCameraLuminanceSource(width, height);
            _reader = new QRCodeReader();

            Dispatcher.BeginInvoke(() =>
            {
                _previewTransform.Rotation = _photoCamera.Orientation;
                _timer.Start();
            });
        }

        /// <summary>
        /// Stops scanning as soon as back is pressed, so no further decode queues a prompt while
        /// the page is closing.
        /// </summary>
        protected override void OnBackKeyPress(System.ComponentModel.CancelEventArgs e)
        {
            base.OnBackKeyPress(e);
            _timer.Stop();
        }

        protected override void OnNavigatedFrom(System.Windows.Navigation.NavigationEventArgs e)
        {
            // Leaving the page (to the shared item, or back) stops the scan, lets go of the shutter
            // key and releases the camera.
            _timer.Stop();
            CameraButtons.ShutterKeyHalfPressed -= OnShutterKeyHalfPressed;
            _photoCamera.Dispose();
            base.OnNavigatedFrom(e);
        }
    }
}
