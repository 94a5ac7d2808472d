/*
 * Builds a phone data-entry form from an XML description and then posts what the user entered.
 * LoadFormData reads the description from isolated storage while its stored expiry is still ahead
 * of now; otherwise it requests it through API, and the reply reaches BindFormData(string). That
 * method caches the reply and passes the parsed ActionShowInfo to BindFormData(ActionShowInfo),
 * which fills wrapPanel with text, password, list, radio and multi-line inputs and adds
 * application bar buttons. A bar button click gathers the inputs into a query string, puts it in
 * front of the submit action's ActionParam and routes it through ActionResult, which either posts
 * it with any chosen photo or navigates. The host must set _actionItem, _loading and _appBar
 * before LoadFormData, and ClearResource drops the shared state at the end.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using Microsoft.Phone.Tasks;
using System.Device.Location;
using ZENDENEX.MODEL.Basic;
using ZENDENEX.MODEL.Param;
using ZENDENEX.MODEL;
using ZENDENEX.API.objects;
using ZENDENEX.FUNC;
using ZENDENEX.API.http;
using System.Windows.Input;

using CalraRel;
using CalraRel.Controls.UIControl;


namespace CalraRel.Controls
{
    public partial class Form : UserControl
    {
        /// <summary>
        /// Each btnChoose_Click and btnCamera_Click replaces the matching task with a new instance.
        /// Its Completed handler closes over the clicked bar button and fills files with the
        /// returned photo stream.
        /// </summary>
        PhotoChooserTask photoChooserTask;
        CameraCaptureTask cameraCaptureTask;
        /// <summary>
        /// The parsed form description on screen. LoadFormData and BindFormData(string) replace it,
        /// and ClearActionShowInfo empties and nulls it. ListPicker_SelectionChanged walks its
        /// actionShowItems to find linked pickers, so it must stay set while the form is shown.
        /// </summary>
        private ActionShowInfo showInfo;
        private IsolatedStorage isolatedStorage;
        private WrapPanel wrapPanel;
        /// <summary>
        /// The action a bar button click submits. BindFormData(ActionShowInfo) assigns each entry
        /// of showInfo.actionItems to it in turn, so after a build it holds the last one. The
        /// public SubmitAction setter lets the host replace it from outside.
        /// </summary>
        private ActionItem submitAction;
        // The submit action as last sent, and its ActionParam before any field pairs were put in front.
        private ActionItem submittedAction;
        private string submitActionParam;

        /// <summary>
        /// Identifies the form to load. Its ZID, ActionID, SourceID and ActionParam build both the
        /// request URL and the storage keys, and its CacheTime decides whether a reply is stored.
        /// It must be set before LoadFormData, and BindFormData(string) can swap it for a suggested
        /// action.
        /// </summary>
        public ActionItem _actionItem { get; set; }
        /// <summary>
        /// Overlay that ControlShowChange makes opaque, with a message, while scrollForm is hidden.
        /// BindFormData and ActionResult set its opacity back to 0 once content or a reply has
        /// arrived.
        /// </summary>
        public Loading _loading { get; set; }
        /// <summary>
        /// The page's application bar. It receives the file and action buttons, is hidden while a
        /// form reply is parsed, and is shown again only after the form has been built.
        /// </summary>
        public ApplicationBar _appBar { get; set; }

        public ActionItem SubmitAction { set { submitAction = value; } }
        /// <summary>
        /// When true, a successful form reply is written to storage even if the action has a
        /// CacheTime of 0. In that case the flag passed with the expiry setting is false.
        /// </summary>
        public bool IsPivot { get; set; }
        /// <summary>
        /// Return address used after a submit. It is passed to PageNavigation, and for an UPDATE
        /// result it is navigated to with refresh=1 appended.
        /// </summary>
        public string PageFrom { get; set; }
        /// <summary>
        /// Page whose NavigationService ActionResult uses for the UPDATE redirect. It is also
        /// handed to PageNavigation.PageNavigate.
        /// </summary>
        public PhoneApplicationPage ApplicationPage { get; set; }
        private Dictionary<string, object> navApplicationBar;
        /// <summary>
        /// The upload set sent with a submit. Each photo button click clears it before the new
        /// photo is added under the key file. ActionResult attaches it to the post, and
        /// ReinstateButtonState clears it again.
        /// </summary>
        private Files files;
        /// <summary>
        /// The last action posted by ActionResult(ActionItem). The reply handler reads its
        /// UIControl to choose the follow-up, and it re-posts this action when the user chooses to
        /// retry.
        /// </summary>
        ActionItem actionResult;
        ActionResultInfo actionResultInfo;

        /// <summary>
        /// Status text last given to ControlShowChange. It starts as the CACHE message, and each
        /// error, reload or exception path overwrites it.
        /// </summary>
        string message = UIControl.Message.ReturnErrorInfo((int)MessageType.CACHE);
        string applicationName = string.Empty;
        string submitBtnText = string.Empty;

        private Style titleStyle;
        private Style smallTitleStyle;
        private Style textBoxMouseEnterStyle;
        private Style passwordBoxMouseEnterStyle;
        private Style submitButtonMouseEnterStyle;
        private Style listPickerStyle;
        private Style radioBtnStyle;
        private Style checkboxStyle;
        private Style summaryStyle;
        private Style hintStyle;
        /// <summary>
        /// controlWidth is the form width minus 20, so a 480-wide form gets 460-wide inputs.
        /// controlHeight sets single-line input height, and text areas get twice that.
        /// textBlockHeight sizes title and hint labels.
        /// </summary>
        double controlWidth, controlHeight, textBlockHeight;

        /// <summary>
        /// Shared between ListPicker_SelectionChanged and LoadCataLog. attachCataID holds the Name
        /// of the dependent picker to refill, and cataLogID holds the catalog number sent in the
        /// request. Both are reset on every selection change.
        /// </summary>
        string attachCataID = string.Empty;
        private int cataLogID = 0;
        /// <summary>
        /// File name given to the uploaded photo. It is set to uploadIMG.jpg when a photo arrives
        /// and emptied at the start of each upload or camera click.
        /// </summary>
        string filePath = string.Empty;

        /// <summary>
        /// Suffixes that keep the stored XML apart from its expiry setting. Without them the two
        /// keys built from the same action identifiers would be equal.
        /// </summary>
        string formName = "form";
        string cachetimeName = "cachetime";

        /// <summary>
        /// Left margin 10 and top margin 20, shared by the generated inputs so that each one sits
        /// below its label.
        /// </summary>
        Thickness marginTop = new Thickness(10, 20, 0, 0);

        /// <summary>
        /// Root frame of the app, fetched again from App.Current.RootVisual before each network
        /// call and photo task.
        /// </summary>
        PhoneApplicationFrame mainFrame = App.Current.RootVisual as PhoneApplicationFrame;


        /// <summary>
        /// The WrapPanel is given the same width as scrollForm and becomes its content. Every
        /// generated label and input is added to this panel, and the submit and reset loops scan
        /// it.
        /// </summary>
        public Form(double width, double height)
        {
            InitializeComponent();

            this.Width = width;
            this.Height = height;

            scrollForm.Width = this.Width;
            wrapPanel = new WrapPanel();
            wrapPanel.Width = scrollForm.Width;
            wrapPanel.VerticalAlignment = VerticalAlignment.Top;

            // Both handlers return scrollForm to its full height. One runs when focus reaches
            // something other than a text input, the other when Escape is pressed.
            scrollForm.GotFocus += scrollForm_GotFource;
            scrollForm.KeyUp += scrollFor_KeyUp;

            scrollForm.Content = wrapPanel;

            // These objects are created here so that the load, submit and photo handlers find
            // non-null collections before the first form is built.
            isolatedStorage = new IsolatedStorage();
            navApplicationBar = new Dictionary<string, object>();
            submitAction = new ActionItem();
            files = new Files();
            actionResultInfo = new ActionResultInfo();



            controlWidth = this.Width - 20;

            // Styles and sizes are read once from application resources. Because the styles are
            // read with as, a missing resource leaves that style null rather than throwing.
            titleStyle = Application.Current.Resources["TitleStyle"] as Style;
            smallTitleStyle = Application.Current.Resources["SmallTitleStyle"] as Style;
            textBoxMouseEnterStyle = Application.Current.Resources["TextBoxMouseEnterStyle"] as Style;
            passwordBoxMouseEnterStyle = Application.Current.Resources["PasswordBoxMouseEnterStyle"] as Style;
            submitButtonMouseEnterStyle = Application.Current.Resources["submitButtonMouseEnterStyle"] as Style;
            controlHeight = StringFun.GetQueryDouble(Application.Current.Resources["ControlHeight"]);
            textBlockHeight = StringFun.GetQueryDouble(Application.Current.Resources["TextBlockHeight"]);
            listPickerStyle = Application.Current.Resources["ListPickerStyle"] as Style;
            radioBtnStyle = Application.Current.Resources["RadioButtonStyle"] as Style;
            checkboxStyle = Application.Current.Resources["CheckBoxStyle"] as Style;
            summaryStyle = Application.Current.Resources["SummaryStyle"] as Style;
            hintStyle = Application.Current.Resources["HintStyle"] as Style;

            applicationName = StringFun.GetQueryStr(Application.Current.Resources["ApplicationName"]);
        }

        /// <summary>
        /// GotFocus bubbles up from child inputs. Focus landing on a TextBox or PasswordBox is
        /// ignored here so the shorter height set by their own handlers stays in place. Focus on
        /// anything else, such as a ListPicker or a RadioButton, restores the full height.
        /// </summary>
        void scrollForm_GotFource(object sender, RoutedEventArgs args)
        {
            if (args.OriginalSource is System.Windows.Controls.TextBox || args.OriginalSource is PasswordBox)
            {
                return;
            }
            SetScrollViewHeight(false, false);
        }
        void scrollFor_KeyUp(object sender, KeyEventArgs args)
        {
            if (args.Key == System.Windows.Input.Key.Escape)
            {
                SetScrollViewHeight(false, false);
            }

        }

        /// <summary>
        /// Swaps the form for the loading overlay showing message. Exceptions are swallowed, so
        /// calling this before _loading is set has no visible effect.
        /// </summary>
        private void ControlShowChange(string message)
        {
            try
            {
                _loading.ShowLoading(message);
                _loading.Opacity = 1;
                scrollForm.Opacity = 0;
            }
            catch (Exception ex)
            {

            }

        }

        /// <summary>
        /// Releases what the form holds once the host is done with it. It nulls the action
        /// references, clears and nulls files, the bar dictionary and the last result, empties
        /// showInfo and removes gridForm's children. Call it only when the form will not be loaded
        /// or submitted again, because files and navApplicationBar are null afterwards.
        /// </summary>
        public void ClearResource()
        {
            _actionItem = null;
            submitAction = null;

            actionResult = null;

            if (files != null)
            {
                files.Clear();
                files = null;
            }
            if (navApplicationBar != null)
            {
                navApplicationBar.Clear();
                navApplicationBar = null;
            }
            if (actionResultInfo != null)
            {
                actionResultInfo.statusInfo = null;
                if (actionResultInfo.actionItems != null)
                {
                    actionResultInfo.actionItems.Clear();
                    actionResultInfo.actionItems = null;
                }
                actionResultInfo = null;
            }

            ClearActionShowInfo();

            UIControl.Function.RemoveUIElement(gridForm.Children);


        }

        /// <summary>
        /// Empties the lists inside showInfo before dropping it. LoadFormData then reads the
        /// resulting null showInfo as the signal to fetch the form from the network.
        /// </summary>
        private void ClearActionShowInfo()
        {
            if (showInfo != null)
            {
                showInfo.statusInfo = null;
                if (showInfo.actionItems != null)
                {
                    showInfo.actionItems.Clear();
                    showInfo.actionItems = null;
                }
                if (showInfo.actionShowItems != null)
                {
                    showInfo.actionShowItems.Clear();
                    showInfo.actionShowItems = null;
                }
                showInfo = null;
            }
        }


        /// <summary>
        /// Does nothing in the designer. Otherwise it tries storage first and the network second,
        /// and a network reply arrives later at BindFormData(string). Any exception, including one
        /// from an unset _actionItem, is shown in a message box.
        /// </summary>
        public void LoadFormData()
        {
            if (!DesignerProperties.IsInDesignTool)
            {
                ClearActionShowInfo();
                try
                {
                    // The raw XML is stored under a key built from the action's identifiers. An
                    // empty result means nothing is cached for this action.
                    string strXML = isolatedStorage.ReadFile(GetStorageFormKey(), false);
                    if (!string.IsNullOrEmpty(strXML))
                    {
                        showInfo = LoadXML.ReturnForm(strXML);

                        // A missing expiry setting becomes DateTime.Now, which the later Now <
                        // cacheTime test cannot pass, so the cache then counts as expired. For
                        // example, a stored expiry of 10:05 binds from the cache at 10:00 but is
                        // discarded at 10:06.
                        DateTime cacheTime = isolatedStorage.ReadIsolatedStorageSetting(GetStorageCacheTimeKey()) == null ? DateTime.Now : DateTime.Parse(isolatedStorage.ReadIsolatedStorageSetting(GetStorageCacheTimeKey()).ToString());

                        if (showInfo != null && DateTime.Now < cacheTime)
                        {
                            BindFormData(showInfo);
                        }
                        else
                        {
                            // Expired or unparsable XML is dropped, so showInfo is null and the
                            // branch below fetches a fresh copy.
                            ClearActionShowInfo();
                        }
                    }

                    // Reached both on a cache miss and after an expired cache entry was discarded.
                    if (showInfo == null)
                    {
                        if (ZENDENEX.API.http.NetConnection.HaveConnection())
                        {
                            mainFrame = App.Current.RootVisual as PhoneApplicationFrame;
                            // The URL carries the same four identifiers as the storage key.
                            // Success or failure comes back as a string to BindFormData(string)
                            // through APIDelegateProperty.
                            API api = new API();
                            api.Url = URLList.actionShowURL(_actionItem.ZID, _actionItem.ActionID, _actionItem.SourceID, _actionItem.ActionParam);
                            api.PostFile();
                            api.APIDelegateProperty = new API.APIDelegate(BindFormData);
                        }
                        else
                        {
                            // With no connection, a message box appears and the overlay keeps the
                            // same message in place of the form.
                            MessageBox.Show(UIControl.Message.ReturnErrorInfo((int)MessageType.NULLCONNECTION), applicationName, MessageBoxButton.OK);
                            ControlShowChange(UIControl.Message.ReturnErrorInfo((int)MessageType.NULLCONNECTION));

                        }
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message, applicationName, MessageBoxButton.OK);
                }
            }

        }

        /// <summary>
        /// For example, ZID 3, ActionID 12, SourceID 0 and ActionParam id=5 give 3_12_0_id=5_form.
        /// The expiry key below is the same except that it ends in _cachetime.
        /// </summary>
        private string GetStorageFormKey()
        {
            return _actionItem.ZID + "_" + _actionItem.ActionID + "_" + _actionItem.SourceID + "_" + _actionItem.ActionParam + "_" + formName;
        }

        private string GetStorageCacheTimeKey()
        {
            return _actionItem.ZID + "_" + _actionItem.ActionID + "_" + _actionItem.SourceID + "_" + _actionItem.ActionParam + "_" + cachetimeName;
        }
        /// <summary>
        /// Handles the form description reply. The bar is hidden first and shown again only at the
        /// end of BindFormData(ActionShowInfo), so an error that is not retried leaves it hidden.
        /// </summary>
        private void BindFormData(string strXML)
        {
            _appBar.IsVisible = false;
            try
            {
                if (!string.IsNullOrEmpty(strXML))
                {
                    showInfo = LoadXML.ReturnForm(strXML);

                    if (showInfo != null)
                    {
                        if (showInfo.statusInfo != null)
                        {
                            if (showInfo.statusInfo.Status)
                            {
                                // Only successful replies are stored. With CacheTime above 0, the
                                // flag passed with the expiry setting is true. A pivot form with
                                // CacheTime 0 is still stored, but with the flag false.
                                // LoadFormData later parses the stored value as the expiry
                                // DateTime.
                                if (_actionItem.CacheTime > 0 || IsPivot)
                                {
                                    bool cachetime = false;

                                    if (_actionItem.CacheTime > 0)
                                    {
                                        cachetime = true;
                                    }

                                    isolatedStorage.WriteFile(GetStorageFormKey(), strXML, false);
                                    isolatedStorage.WirteIsolatedStorageSetting(GetStorageCacheTimeKey(), Function.GetCacheTime(_actionItem.CacheTime), cachetime);
                                }

                                BindFormData(showInfo);
                            }
                            else
                            {
                                // With NoRetry and suggestions, the first suggested action
                                // replaces _actionItem and the load restarts, so storage is then
                                // read and written under the new action's keys. Without
                                // suggestions, or when a retry is allowed, the server's ReturnCode
                                // is shown in place of the form.
                                if (showInfo.statusInfo.NoRetry)
                                {
                                    if (showInfo.statusInfo.SuggestActionItems != null && showInfo.statusInfo.SuggestActionItems.Count > 0)
                                    {
                                        message = UIControl.Message.ReturnErrorInfo((int)MessageType.RELOAD);
                                        ControlShowChange(message);

                                        _actionItem = showInfo.statusInfo.SuggestActionItems[0];
                                        LoadFormData();
                                    }
                                    else
                                    {
                                        message = showInfo.statusInfo.ReturnCode;
                                        ControlShowChange(message);
                                    }
                                }
                                else
                                {
                                    message = showInfo.statusInfo.ReturnCode;
                                    ControlShowChange(message);
                                }
                                // Returning here skips BindFormData(ActionShowInfo), so the
                                // application bar stays hidden.
                                return;

                            }
                        }
                    }
                    else
                    {
                        // XML that does not parse into a form gives a choice. OK shows the reload
                        // message and calls LoadFormData again, while Cancel leaves the error
                        // message in place of the form.
                        MessageBoxResult result = MessageBox.Show(UIControl.Message.ReturnErrorInfo((int)MessageType.ERROR), applicationName, MessageBoxButton.OKCancel);

                        if (result == MessageBoxResult.OK)
                        {
                            message = UIControl.Message.ReturnErrorInfo((int)MessageType.RELOAD);
                            ControlShowChange(message);

                            LoadFormData();
                        }
                        else
                        {
                            message = UIControl.Message.ReturnErrorInfo((int)MessageType.ERROR);
                            ControlShowChange(message);
                            return;
                        }
                    }
                }
                else
                {
                    // An empty reply gives the same choice. OK shows the CACHE message while
                    // loading again, and Cancel shows the ERRORDATA message.
                    MessageBoxResult result = MessageBox.Show(UIControl.Message.ReturnErrorInfo((int)MessageType.ERRORDATA), applicationName, MessageBoxButton.OKCancel);

                    if (result == MessageBoxResult.OK)
                    {

                        message = UIControl.Message.ReturnErrorInfo((int)MessageType.CACHE);
                        ControlShowChange(message);
                        LoadFormData();
                    }
                    else
                    {
                        message = UIControl.Message.ReturnErrorInfo((int)MessageType.ERRORDATA);
                        ControlShowChange(message);
                    }
                }
            }
            catch (Exception ex)
            {
                message = ex.Message;
                ControlShowChange(message);
            }


        }

        /// <summary>
        /// Builds the form. Existing bar buttons and menu items are cleared, so the bar ends with
        /// only this description's file and action buttons. Each ActionShowItem yields an optional
        /// label, its input and an optional hint, in list order. Inputs take item.ID as their Name,
        /// which BarIconButton_Click later uses as the field name.
        /// </summary>
        private void BindFormData(ActionShowInfo showInfo)
        {
            if (_appBar != null)
            {
                if (_appBar.Buttons != null)
                {
                    _appBar.Buttons.Clear();
                }
                if (_appBar.MenuItems != null)
                {
                    _appBar.MenuItems.Clear();
                }
            }

            navApplicationBar.Clear();

            if (!string.IsNullOrEmpty(showInfo.Title))
            {
                RichTextBox rich = PageLayout.GetNewRichTextBox(showInfo.Title);
                rich.Style = titleStyle;
                rich.Width = controlWidth;
                rich.Height = textBlockHeight;
                wrapPanel.Children.Add(rich);
            }

            if (showInfo.actionShowItems != null && showInfo.actionShowItems.Count > 0)
            {
                foreach (ActionShowItem item in showInfo.actionShowItems)
                {
                    if (item != null)
                    {
                        // Type is matched case-insensitively by lowering it. An unknown type adds
                        // no input, but its hint is still added below.
                        switch (item.Type.ToLower())
                        {
                            case "textbox":
                                if (!string.IsNullOrEmpty(item.Description))
                                {
                                    RichTextBox rich = PageLayout.GetNewRichTextBox(item.Description);
                                    rich.Width = controlWidth;
                                    rich.Style = smallTitleStyle;
                                    wrapPanel.Children.Add(rich);
                                }
                                System.Windows.Controls.TextBox textBox = new System.Windows.Controls.TextBox();
                                textBox.TextChanged += TextBox_TextChanged;
                                textBox.GotFocus += TextBox_GotFocus;
                                textBox.Width = controlWidth;
                                textBox.Height = controlHeight;
                                textBox.Margin = marginTop;
                                textBox.Style = textBoxMouseEnterStyle;
                                // This Name becomes the key of the pair this box contributes at
                                // submit time.
                                textBox.Name = item.ID;
                                if (!string.IsNullOrEmpty(item.DefaultValue))
                                {
                                    textBox.Text = item.DefaultValue;
                                }
                                wrapPanel.Children.Add(textBox);
                                break;
                            case "password":
                                if (!string.IsNullOrEmpty(item.Description))
                                {
                                    RichTextBox rich = PageLayout.GetNewRichTextBox(item.Description);
                                    rich.Width = controlWidth;
                                    rich.Style = smallTitleStyle;
                                    wrapPanel.Children.Add(rich);
                                }
                                // Password boxes ignore DefaultValue and always start empty.
                                PasswordBox passwordBox = new PasswordBox();
                                passwordBox.PasswordChanged += Password_PasswordChanged;
                                passwordBox.GotFocus += Password_GotFocus;
                                passwordBox.Width = controlWidth;
                                passwordBox.Height = controlHeight;
                                passwordBox.Style = passwordBoxMouseEnterStyle;
                                passwordBox.Name = item.ID;
                                passwordBox.Margin = marginTop;
                                wrapPanel.Children.Add(passwordBox);
                                break;
                            case "select":
                                if (!string.IsNullOrEmpty(item.Description))
                                {
                                    RichTextBox rich = PageLayout.GetNewRichTextBox(item.Description);
                                    rich.Width = controlWidth;
                                    rich.Style = smallTitleStyle;
                                    wrapPanel.Children.Add(rich);
                                }
                                ListPicker listPicker = new ListPicker();
                                listPicker.Width = controlWidth;
                                listPicker.Style = listPickerStyle;
                                listPicker.Name = item.ID;
                                // Tag holds the ID of the picker this one fills. A non-empty Tag
                                // marks it as the parent of a linked pair, which the loop after
                                // the items checks.
                                listPicker.Tag = item.AttachCataID;
                                listPicker.Margin = marginTop;
                                listPicker.FullModeItemTemplate = Application.Current.Resources["PickerFullModeItemTemplate"] as DataTemplate;

                                LoadChidItem(listPicker, item.sItems, item.DefaultValue);

                                wrapPanel.Children.Add(listPicker);

                                break;
                            case "radio":
                                if (!string.IsNullOrEmpty(item.Description))
                                {
                                    RichTextBox rich = PageLayout.GetNewRichTextBox(item.Description);
                                    rich.Width = controlWidth;
                                    rich.Style = smallTitleStyle;
                                    wrapPanel.Children.Add(rich);
                                }

                                // Adds one button per choice. All buttons share item.ID as
                                // GroupName, so they exclude each other, and each is named by its
                                // choice value. At submit the checked button's GroupName and Name
                                // form the pair. A failed add is logged instead of stopping the
                                // build.
                                foreach (SItem sItem in item.sItems)
                                {
                                    RadioButton radioButton = LoadRadionButton(sItem, item.ID, item.DefaultValue);
                                    try
                                    {
                                        wrapPanel.Children.Add(radioButton);
                                    }
                                    catch (Exception ex)
                                    {

                                        ErrorLog.WriteLog("Form_单选按钮添加:" + ex.Message);
                                    }
                                }
                                break;
                            case "textarea":
                                if (!string.IsNullOrEmpty(item.Description))
                                {
                                    RichTextBox rich = PageLayout.GetNewRichTextBox(item.Description);
                                    rich.Width = controlWidth;
                                    rich.Style = smallTitleStyle;
                                    wrapPanel.Children.Add(rich);
                                }
                                // A multi-line input that wraps, accepts Enter and scrolls, at
                                // twice the single-line height. It shares the text box handlers,
                                // so it also shrinks the scroller while in use.
                                System.Windows.Controls.TextBox summaryBox = new System.Windows.Controls.TextBox();
                                summaryBox.VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
                                summaryBox.GotFocus += TextBox_GotFocus;
                                summaryBox.TextChanged += TextBox_TextChanged;
                                summaryBox.Width = controlWidth;
                                summaryBox.AcceptsReturn = true;
                                summaryBox.TextWrapping = TextWrapping.Wrap;
                                summaryBox.Name = item.ID;
                                summaryBox.Style = textBoxMouseEnterStyle;
                                summaryBox.Height = controlHeight * 2;
                                summaryBox.Margin = marginTop;
                                if (!string.IsNullOrEmpty(item.DefaultValue))
                                {
                                    summaryBox.Text = item.DefaultValue;
                                }
                                wrapPanel.Children.Add(summaryBox);
                                break;
                            // No input goes into the panel for a file item. Instead an upload
                            // button is added to the bar, plus a camera button when InputType is
                            // TERMINAL, and the photo travels in files.
                            case "file":
                                ApplicationBarIconButton barButton = new ApplicationBarIconButton();
                                barButton.Text = "上传";
                                barButton.IconUri = new Uri(ActionImage.GetActionImage(barButton.Text), UriKind.RelativeOrAbsolute);
                                barButton.Click += btnChoose_Click;
                                _appBar.Buttons.Add(barButton);

                                if (item.InputType == (int)UploadType.TERMINAL)
                                {
                                    ApplicationBarIconButton barButton1 = new ApplicationBarIconButton();
                                    barButton1.Text = "拍照";
                                    barButton1.IconUri = new Uri(ActionImage.GetActionImage(barButton1.Text), UriKind.RelativeOrAbsolute);
                                    barButton1.Click += btnCamera_Click;
                                    _appBar.Buttons.Add(barButton1);
                                }

                                break;
                            default:
                                break;
                        }

                        if (!string.IsNullOrEmpty(item.Hint))
                        {
                            RichTextBox rich = PageLayout.GetNewRichTextBox(item.Hint);
                            rich.Width = controlWidth;
                            rich.Height = textBlockHeight;
                            // Hints longer than 20 characters get twice textBlockHeight. For
                            // example, a 25-character hint with a line height of 30 gets 60.
                            if (item.Hint.Length > 20)
                            {
                                rich.Height = textBlockHeight * 2;
                            }
                            rich.Style = hintStyle;
                            wrapPanel.Children.Add(rich);
                        }
                    }
                }

                // Only the first picker with a non-empty Tag gets the SelectionChanged handler,
                // because the break stops the scan. Only one linked pair per form reacts to
                // changes.
                foreach (UIElement item in wrapPanel.Children)
                {
                    if (item is ListPicker)
                    {
                        ListPicker listPicker = item as ListPicker;
                        if (!string.IsNullOrEmpty(listPicker.Tag.ToString()))
                        {

                            listPicker.SelectionChanged += ListPicker_SelectionChanged;
                            break;
                        }
                    }
                }

                // Each server action becomes a bar button labelled with ActionName. When buttons
                // already exist, the new one is inserted at actionCount, which counts from 1. With
                // an upload button at 0, the first action lands at 1. Otherwise the new button is
                // appended.
                if (showInfo.actionItems != null && showInfo.actionItems.Count > 0)
                {
                    int actionCount = 0;
                    foreach (ActionItem item in showInfo.actionItems)
                    {
                        actionCount += 1;
                        ApplicationBarIconButton barButton = new ApplicationBarIconButton();
                        barButton.Text = item.ActionName;
                        barButton.IconUri = new Uri(ActionImage.GetActionImage(barButton.Text), UriKind.RelativeOrAbsolute);
                        barButton.Click += BarIconButton_Click;

                        if (_appBar.Buttons != null && _appBar.Buttons.Count > 0)
                        {
                            _appBar.Buttons.Insert(actionCount, barButton);
                        }
                        else
                        {
                            _appBar.Buttons.Add(barButton);
                        }

                        // Overwritten on each pass, so the last listed action is the one the bar
                        // buttons submit.
                        submitAction = item;

                    }
                }

            }

            // Reveals the form, hides the overlay and sets full height. The bar is shown last
            // because BindFormData(string) hid it.
            _loading.Opacity = 0;
            scrollForm.Opacity = 1;

            SetScrollViewHeight(false, false);

            if (_appBar != null)
            {
                _appBar.IsVisible = true;
            }



        }

        /// <summary>
        /// Typing or focus in a text input shrinks the scroller so the field stays visible above
        /// the keyboard.
        /// </summary>
        void TextBox_TextChanged(object sender, TextChangedEventArgs args)
        {
            SetScrollViewHeight(true, false);
        }

        void TextBox_GotFocus(object sender, RoutedEventArgs args)
        {
            SetScrollViewHeight(true, false);
        }

        /// <summary>
        /// Password input uses the taller 390 setting.
        /// </summary>
        void Password_PasswordChanged(object sender, RoutedEventArgs args)
        {
            SetScrollViewHeight(true, true);
        }



        void Password_GotFocus(object sender, RoutedEventArgs args)
        {
            SetScrollViewHeight(true, true);
            InputScope inputScope = new InputScope();
        }

        /// <summary>
        /// Chooses between three heights: 320 while a text input is active, 390 for a password box,
        /// and the control height minus 140 otherwise. For example, an 800-high control gives 660.
        /// </summary>
        private void SetScrollViewHeight(bool gotFocus, bool isPassword)
        {
            if (gotFocus)
            {
                scrollForm.Height = 320;//键盘尺寸
                if (isPassword)
                {
                    scrollForm.Height = 390;
                }
            }
            else
            {
                scrollForm.Height = this.Height - 140;//整个FORM的长度
            }

        }



        /// <summary>
        /// Collects each input, in panel order, into pairs of the form &amp;Name=value. Text and
        /// password values are URL-encoded, a picker sends its selected item's Value, and a radio
        /// group sends the Name of its checked button under GroupName. For example, a name box
        /// holding Ann and a sex group with m checked give &amp;name=Ann&amp;sex=m.
        /// </summary>
        public void BarIconButton_Click(object sender, EventArgs e)
        {

            _loading.ShowLoading("正在提交数据 . . . ");
            this.Focus();

            string actionParam = string.Empty;
            foreach (UIElement item in wrapPanel.Children)
            {
                // Progress bars in the panel are shown during the submit, and ReinstateButtonState
                // collapses them again.
                if (item is ProgressBar)
                {
                    (item as ProgressBar).Visibility = Visibility.Visible;
                }
                else if (item is System.Windows.Controls.TextBox)
                {
                    System.Windows.Controls.TextBox textBox = item as System.Windows.Controls.TextBox;
                    actionParam += "&" + textBox.Name + "=" + HttpUtility.UrlEncode(textBox.Text);
                }
                else if (item is PasswordBox)
                {
                    PasswordBox passwordBox = item as PasswordBox;
                    actionParam += "&" + passwordBox.Name + "=" + HttpUtility.UrlEncode(passwordBox.Password);
                }
                else if (item is ListPicker)
                {
                    ListPicker listPicker = item as ListPicker;
                    SItem sItem = (SItem)listPicker.Items[listPicker.SelectedIndex];
                    actionParam += "&" + listPicker.Name + "=" + StringFun.GetQueryStr(sItem.Value);
                }
                else if (item is RadioButton)
                {
                    RadioButton radioButton = item as RadioButton;
                    if (radioButton.IsChecked == true)
                    {
                        actionParam += "&" + radioButton.GroupName + "=" + radioButton.Name;
                    }
                }
            }

            // The action's own ActionParam is kept from its first submit, so a later submit does not
            // send the pairs of an earlier one again.
            if (submittedAction != submitAction)
            {
                submittedAction = submitAction;
                submitActionParam = submitAction.ActionParam;
            }

            if (submitAction != null)
            {
                // The entered pairs are prepended, so a base ActionParam "id=5" with one field
                // gives "&name=Ann" followed by "id=5", each time it is submitted.
                submitAction.ActionParam = actionParam + submitActionParam;
                ActionResult(submitAction);
            }


        }



        /// <summary>
        /// Binds the choices and selects the one whose Value equals defaultValue. With duplicate
        /// values the last match wins, and with no match, such as the empty default from
        /// LoadCataLog, no item is chosen here. DisplayMemberPath shows each SItem's Text.
        /// </summary>
        private void LoadChidItem(ListPicker listPicker, Collection<SItem> sItems, string defaultValue)
        {
            listPicker.ItemsSource = sItems;

            foreach (SItem item in sItems)
            {
                if (item.Value == defaultValue)
                {
                    listPicker.SelectedItem = item;
                }
            }

            listPicker.DisplayMemberPath = "Text";
        }

        private RadioButton LoadRadionButton(SItem sitem, string groupName, string defaultValue)
        {
            // Width follows text length: 150 for fewer than 5 characters, 230 for 5 to 7, and the
            // full controlWidth for 8 or more, which puts the button on its own row. The left
            // margin splits what three 150-wide buttons leave of the panel, so a 460-wide panel
            // gives (460 - 450) / 3, about 3.3.
            double width = 150;
            double marginLeft = (wrapPanel.Width - width * 3) / 3;

            if (sitem.Text.Length >= 8)
            {
                width = controlWidth;
            }
            else if (sitem.Text.Length >= 5)
            {
                width = 230;
            }

            if (sitem != null)
            {
                var radioBtn = new RadioButton
                {
                    Style = radioBtnStyle,
                    Width = width,
                    Margin = new Thickness(marginLeft, 0, 0, 0),
                    GroupName = groupName,
                    Name = sitem.Value,
                    Content = sitem.Text,
                    IsChecked = string.Equals(sitem.Value, defaultValue) ? true : false
                };

                return radioBtn;
            }
            else
            {
                return null;
            }
        }

        //ListPispcker选择事件
        protected void ListPicker_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Resets the linked-picker state, then finds the changed picker's description by its
            // Name. Its AttachCataID names the dependent picker, whose description supplies the
            // catalog number. If nothing matches, cataLogID stays 0 and attachCataID stays empty.
            attachCataID = string.Empty;
            cataLogID = 0;

            ListPicker listPicker = (ListPicker)sender;
            SItem sitem = listPicker.SelectedItem as SItem;
            foreach (ActionShowItem item in showInfo.actionShowItems)
            {
                if (item.ID == listPicker.Name && !string.IsNullOrEmpty(item.AttachCataID.ToString()))
                {
                    attachCataID = item.AttachCataID;
                    foreach (ActionShowItem item1 in showInfo.actionShowItems)
                    {
                        if (item1.ID == item.AttachCataID.ToString())
                        {
                            cataLogID = item1.CataLogID;
                            break;
                        }
                    }
                }
            }


            // The request carries the catalog number, the selected item's Value parsed as an
            // integer, and the current action's identifiers. The reply goes to LoadCataLog.
            if (NetConnection.HaveConnection())
            {
                API api = new API();
                api.Url = URLList.actionCatalogURL(cataLogID, Parse.ParseInt(sitem.Value), _actionItem.ActionID, _actionItem.SourceID, _actionItem.ZID);
                api.APIDelegateProperty = new API.APIDelegate(LoadCataLog);
                api.PostFile();
            }
            else
            {
                Prompt.ShowToastPrompt(applicationName, UIControl.Message.ReturnErrorInfo((int)MessageType.NULLCONNECTION));
            }
        }

        /// <summary>
        /// Replaces the choices of the picker named attachCataID with the returned items, with no
        /// default selected. A failed status shows the server's ReturnCode, and exceptions are only
        /// written to the log.
        /// </summary>
        private void LoadCataLog(string strXML)
        {
            try
            {
                if (!string.IsNullOrEmpty(strXML))
                {
                    SItemInfo sItemInfo = LoadXML.ReturnSItemInfo(strXML);
                    if (sItemInfo != null && sItemInfo.statusInfo != null)
                    {
                        if (sItemInfo.statusInfo.Status)
                        {
                            foreach (UIElement uiElement in wrapPanel.Children)
                            {
                                if (uiElement is ListPicker)
                                {
                                    if (string.Equals((uiElement as ListPicker).Name, attachCataID))
                                    {
                                        LoadChidItem(uiElement as ListPicker, sItemInfo.sitems, string.Empty);
                                        break;
                                    }
                                }
                            }

                        }
                        else
                        {
                            MessageBox.Show(sItemInfo.statusInfo.ReturnCode, applicationName, MessageBoxButton.OK);
                        }
                    }
                    else
                    {
                        MessageBox.Show(UIControl.Message.ReturnErrorInfo((int)MessageType.ERROR), applicationName, MessageBoxButton.OK);
                    }

                }
                else
                {
                    MessageBox.Show(UIControl.Message.ReturnErrorInfo((int)MessageType.ERRORDATA), applicationName, MessageBoxButton.OK);
                }
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("Form_LoadCataLog():" + ex.Message);
            }


        }


        /// <summary>
        /// Works as a toggle. Clicked while its text is 删除, it drops the chosen photo, restores the
        /// 上传 text and re-enables the 拍照 button. Otherwise it opens the photo picker. On success
        /// the text becomes 删除, the camera button is disabled and the photo goes into files as
        /// uploadIMG.jpg.
        /// </summary>
        private void btnChoose_Click(object sender, EventArgs e)
        {
            // State is cleared before the label is checked, so both the remove path and a
            // cancelled picker leave no file attached.
            filePath = string.Empty;
            files.Clear();
            ApplicationBarIconButton uploadBtn = sender as ApplicationBarIconButton;
            if (uploadBtn.Text == "删除")
            {
                uploadBtn.Text = "上传";
                uploadBtn.IconUri = new Uri(ActionImage.GetActionImage(uploadBtn.Text), UriKind.RelativeOrAbsolute);
                UpdateApplicationBarIconButtonState("拍照", true);
                return;
            }

            mainFrame = App.Current.RootVisual as PhoneApplicationFrame;

            photoChooserTask = new PhotoChooserTask();
            // The handler closes over uploadBtn, so the picker's result updates the button that
            // opened it. An error or a cancel leaves its label unchanged.
            photoChooserTask.Completed += (s, evt) =>
            {
                if (evt.Error == null && evt.TaskResult == TaskResult.OK)
                {
                    uploadBtn.Text = "删除";
                    uploadBtn.IconUri = new Uri(ActionImage.GetActionImage(uploadBtn.Text), UriKind.RelativeOrAbsolute);
                    UpdateApplicationBarIconButtonState("拍照", false);

                    filePath = "uploadIMG.jpg";
                    files.Add("file", new UploadFile(filePath, evt.ChosenPhoto));
                }
            };
            photoChooserTask.Show();
        }

        /// <summary>
        /// 显示文件上传的参数控制
        /// </summary>
        /// <param name="currentButtonName">当前按钮Name</param>
        /// <param name="textblock">传文件的后的状态提示</param>
        /// <param name="buttonIsEnable">其他按钮是否可用</param>
        /// <returns>文件大小显示的RichTextBox</returns>
        protected RichTextBox UpdateFileUploadUI(string currentButtonName, string textblock, bool buttonIsEnable)
        {
            // Scans the panel in order. Each Button whose Name differs from currentButtonName,
            // compared case-insensitively, is set to buttonIsEnable until the first RichTextBox
            // tagged filesize is found. That box's text is replaced with textblock and the scan
            // stops. Returns null when no such box exists.
            RichTextBox fileInfoSize = null;

            foreach (UIElement item in wrapPanel.Children)
            {
                if (item is RichTextBox && (item as RichTextBox).Tag != null && (item as RichTextBox).Tag.ToString().ToLower() == "filesize")
                {
                    fileInfoSize = item as RichTextBox;
                    fileInfoSize.Blocks.Clear();
                    fileInfoSize.Blocks.Add(PageLayout.GetParagraph(textblock));
                    break;
                }
                else if (item is Button && (item as Button).Name.ToLower() != currentButtonName.ToLower())
                {
                    (item as Button).IsEnabled = buttonIsEnable;
                }

            }

            return fileInfoSize;
        }

        /// <summary>
        /// 基于CameraCaptureTask拍照上传
        /// </summary>
        private void btnCamera_Click(object sender, EventArgs e)
        {
            // Mirrors btnChoose_Click for the camera. In the 删除 state it restores 拍照 and
            // re-enables 上传. A captured photo disables 上传 and replaces the contents of files with
            // the new photo under the same name.
            filePath = string.Empty;
            files.Clear();
            ApplicationBarIconButton uploadBtn = sender as ApplicationBarIconButton;
            if (uploadBtn.Text == "删除")
            {
                uploadBtn.Text = "拍照";
                uploadBtn.IconUri = new Uri(ActionImage.GetActionImage(uploadBtn.Text), UriKind.RelativeOrAbsolute);
                UpdateApplicationBarIconButtonState("上传", true);
                return;
            }

            mainFrame = App.Current.RootVisual as PhoneApplicationFrame;

            cameraCaptureTask = new CameraCaptureTask();
            cameraCaptureTask.Completed += (s, evt) =>
            {
                if (evt.Error == null && evt.TaskResult == TaskResult.OK)
                {
                    uploadBtn.Text = "删除";
                    uploadBtn.IconUri = new Uri(ActionImage.GetActionImage(uploadBtn.Text), UriKind.RelativeOrAbsolute);
                    UpdateApplicationBarIconButtonState("上传", false);

                    filePath = "uploadIMG.jpg";
                    files.Add("file", new UploadFile(filePath, evt.ChosenPhoto));
                }
            };
            cameraCaptureTask.Show();
        }

        /// <summary>
        /// 设置指定PhoneApplicationBar按钮是否可用
        /// </summary>
        private void UpdateApplicationBarIconButtonState(string buttonText, bool isEnabled)
        {
            // Matches by exact button text and changes only the first match. Nothing happens when
            // there is no bar or it has no buttons.
            if (_appBar != null && _appBar.Buttons != null && _appBar.Buttons.Count > 0)
            {
                foreach (ApplicationBarIconButton button in _appBar.Buttons)
                {
                    if (string.Equals(button.Text, buttonText))
                    {
                        button.IsEnabled = isEnabled;
                        break;
                    }
                }
            }

        }

        /// <summary>
        /// Routes an action by its type. ActionType.Invalid posts the form with the current files
        /// attached, saves the action in actionResult for retries, and sends the reply to
        /// ActionResult(string). Any other type clears the inputs, hides the overlay, records
        /// _actionItem in App._RefreshActionItem and navigates.
        /// </summary>
        private void ActionResult(ActionItem action)
        {
            if (action != null)
            {
                mainFrame = App.Current.RootVisual as PhoneApplicationFrame;
                switch (action.ActionType)
                {
                    case (int)ActionType.Invalid://提交数据
                        if (NetConnection.HaveConnection())
                        {
                            actionResult = action;
                            API api = new API();
                            api.Url = URLList.actionResultURL(action.ZID, action.ActionID, action.SourceID, action.ActionParam);
                            api.Files = files;
                            api.IsPost = true;
                            api.PostFile();
                            api.APIDelegateProperty = new API.APIDelegate(ActionResult);
                        }
                        else
                        {
                            Prompt.ShowToastPrompt(applicationName, UIControl.Message.ReturnErrorInfo((int)MessageType.NULLCONNECTION));
                        }
                        break;
                    default:
                        ReinstateButtonState();
                        _loading.Opacity = 0;
                        App._RefreshActionItem = _actionItem;
                        PageNavigation.PageNavigate(ApplicationPage, action, PageFrom);
                        break;
                }
            }
        }
        /// <summary>
        /// Handles the submit reply. Returned action items come first: the inputs are reset and
        /// each item is passed to PageNavigation in order. Without items, a successful UPDATE
        /// result sends the page back to PageFrom with refresh=1, and success and failure alike
        /// show ReturnCode as a toast and reset the inputs.
        /// </summary>
        private void ActionResult(string strXML)
        {
            try
            {
                mainFrame = App.Current.RootVisual as PhoneApplicationFrame;
                // The overlay is hidden before the reply is parsed, so the form is visible again
                // whatever the outcome.
                _loading.Opacity = 0;

                if (!string.IsNullOrEmpty(strXML))
                {
                    actionResultInfo = LoadXML.ReturnActionResultInfo(strXML);

                    if (actionResultInfo != null)
                    {
                        if (actionResultInfo.statusInfo != null)
                        {
                            if (actionResultInfo.actionItems != null && actionResultInfo.actionItems.Count > 0)
                            {
                                ReinstateButtonState();

                                foreach (ActionItem item in actionResultInfo.actionItems)
                                {
                                    App._RefreshActionItem = _actionItem;
                                    PageNavigation.PageNavigate(ApplicationPage, item, PageFrom);
                                }
                            }
                            else
                            {
                                if (actionResultInfo.statusInfo.Status)
                                {
                                    // UIControl is read from the posted action, not from the
                                    // reply.
                                    switch ((ActionResultUIControlType)actionResult.UIControl)
                                    {
                                        case ActionResultUIControlType.UPDATE:
                                            if (!string.IsNullOrEmpty(PageFrom))
                                            {
                                                string redictURL = PageFrom;

                                                // For example, /List.xaml becomes
                                                // /List.xaml?refresh=1, and /List.xaml?id=2 becomes
                                                // /List.xaml?id=2&refresh=1.
                                                if (PageFrom.IndexOf("?") == -1)
                                                {
                                                    redictURL += "?";
                                                }
                                                else
                                                {
                                                    redictURL += "&";
                                                }

                                                ApplicationPage.NavigationService.Navigate(new Uri(redictURL + "refresh=1", UriKind.Relative));

                                                break;
                                            }
                                            break;
                                        default:
                                            break;
                                    }
                                }

                                Prompt.ShowToastPrompt(applicationName, actionResultInfo.statusInfo.ReturnCode);
                                ReinstateButtonState();
                            }
                        }
                        else
                        {
                            // A reply without statusInfo shows the error in a message box and then
                            // keeps it on the overlay in place of the form.
                            MessageBox.Show(UIControl.Message.ReturnErrorInfo((int)MessageType.ERROR), applicationName, MessageBoxButton.OK);
                            message = UIControl.Message.ReturnErrorInfo((int)MessageType.ERROR);
                            ControlShowChange(message);
                        }
                    }
                    else
                    {
                        // On a parse failure, OK re-posts actionResult through
                        // ActionResult(ActionItem), with its ActionParam already holding the
                        // entered pairs. Cancel leaves the error in place of the form.
                        MessageBoxResult result1 = MessageBox.Show(UIControl.Message.ReturnErrorInfo((int)MessageType.ERROR), applicationName, MessageBoxButton.OKCancel);
                        if (result1 == MessageBoxResult.OK)
                        {
                            message = UIControl.Message.ReturnErrorInfo((int)MessageType.RELOAD);
                            ControlShowChange(message);

                            ActionResult(actionResult);
                        }
                        else
                        {
                            message = UIControl.Message.ReturnErrorInfo((int)MessageType.ERROR);
                            ControlShowChange(message);
                        }
                    }
                }
                else
                {
                    // An empty reply gives the same retry choice, using the ERRORDATA message.
                    MessageBoxResult result1 = MessageBox.Show(UIControl.Message.ReturnErrorInfo((int)MessageType.ERRORDATA), applicationName, MessageBoxButton.OKCancel);
                    if (result1 == MessageBoxResult.OK)
                    {
                        message = UIControl.Message.ReturnErrorInfo((int)MessageType.RELOAD);
                        ControlShowChange(message);
                        ActionResult(actionResult);
                    }
                    else
                    {
                        message = UIControl.Message.ReturnErrorInfo((int)MessageType.ERRORDATA);
                        ControlShowChange(message);
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, applicationName, MessageBoxButton.OK);
            }


        }

        /// <summary>
        /// Resets the form after a submit. It clears files, empties text and password inputs, hides
        /// progress bars, re-enables buttons with submitBtnText as their content and restores the
        /// full scroll height. Pickers and radio buttons keep their current selection.
        /// </summary>
        private void ReinstateButtonState()
        {
            files.Clear();
            foreach (UIElement item in wrapPanel.Children)
            {
                if (item is System.Windows.Controls.TextBox)
                {
                    System.Windows.Controls.TextBox textBox = item as System.Windows.Controls.TextBox;
                    textBox.Text = string.Empty;
                }
                else if (item is ProgressBar)
                {
                    (item as ProgressBar).Visibility = Visibility.Collapsed;
                }
                else if (item is PasswordBox)
                {
                    PasswordBox passwordBox = item as PasswordBox;
                    passwordBox.Password = string.Empty;
                }
                else if (item is Button)
                {
                    Button button = item as Button;
                    button.IsEnabled = true;
                    button.Content = submitBtnText;
                }
            }

            SetScrollViewHeight(false, false);

        }


    }
}
