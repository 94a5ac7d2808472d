/*
 * Full-screen portrait page that shows one image, fetched by a source id taken from the navigation
 * query, with a progress bar until it loads and pinch and drag gestures to zoom and move it.
 * OnNavigatedTo reads the id, builds the transform group and calls LoadImage, which sets the image
 * source. The image events then hide the progress bar. A failure also shows a message titled with
 * the application name that LoadImage has already read.
 */
using System;
using ZENDENEX.API.objects;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using Microsoft.Phone.Controls;

namespace CalraRel.show
{
    public partial class ShowImage : PhoneApplicationPage
    {
        private TransformGroup transformGroup;
        private TranslateTransform translation;
        private ScaleTransform scale;

        private double initialAngle;
        private double initialScale;

        IsolatedStorage isolatedStorage = new IsolatedStorage();
        /// <summary>
        /// These fixed values are passed to URLList.ImageShowURL together with the source id when
        /// the image URL is built.
        /// </summary>
        private int width = 100;
        private int original = 1;
        private string sourceID = string.Empty;
        private string applicationName = string.Empty;

        public ShowImage()
        {
            InitializeComponent();
            this.SupportedOrientations = SupportedPageOrientation.Portrait;

            // The page and the image grid take the host's current content size, so the image area
            // fills the screen in portrait.
            this.Width = Application.Current.Host.Content.ActualWidth;
            this.Height = Application.Current.Host.Content.ActualHeight;

            this.gridImage.Width = this.Width;
            this.gridImage.Height = this.Height;
            this.progressLoadImage.Width = this.Width;
        }

        /// <summary>
        /// 加载切换图片
        /// </summary>
        private void LoadImage()
        {
            applicationName = Application.Current.Resources["ApplicationName"].ToString();
            string imageUrl = URLList.ImageShowURL(sourceID, 1, width, "jpg", original);

            image.Source = new BitmapImage(new Uri(imageUrl, UriKind.RelativeOrAbsolute));
        }

        protected override void OnNavigatedTo(System.Windows.Navigation.NavigationEventArgs e)
        {
            base.OnNavigatedTo(e);
            // The navigation must carry a "url" query value, which is used as the source id. The
            // indexer throws when the key is absent.
            sourceID = NavigationContext.QueryString["url"];

            //实现手动拖动及手势操作
            transformGroup = new TransformGroup();
            translation = new TranslateTransform();
            scale = new ScaleTransform();
            transformGroup.Children.Add(scale);
            transformGroup.Children.Add(translation);
            gridImage.RenderTransform = transformGroup;

            LoadImage();
        }

        private void PhoneApplicationPage_Loaded(object sender, RoutedEventArgs e)
        {
        }

        private void OnPinchStarted(object sender, PinchStartedGestureEventArgs e)
        {
            initialAngle = transform.Rotation;
            initialScale = transform.ScaleX;
        }

        // Update the object's transform.
        private void OnPinchDelta(object sender, PinchGestureEventArgs e)
        {
            // The scale saved when the pinch started is the base for every delta. With
            // initialScale 1.5 and DistanceRatio 2, the image goes to 3 on both axes.
            transform.ScaleX = initialScale * e.DistanceRatio;
            transform.ScaleY = initialScale * e.DistanceRatio;
        }

        private void Postcard_ManipulationDelta(object sender, DragDeltaGestureEventArgs e)
        {
            // Drag changes are added to the current offset, so movement builds up across separate
            // drags.
            transform.TranslateX += e.HorizontalChange;
            transform.TranslateY += e.VerticalChange;
        }

        private void image_ImageOpened(object sender, RoutedEventArgs e)
        {
            this.progressLoadImage.Visibility = Visibility.Collapsed;
        }

        private void image_ImageFailed(object sender, ExceptionRoutedEventArgs e)
        {
            MessageBox.Show("图片加载失败", applicationName, MessageBoxButton.OK);
            this.progressLoadImage.Visibility = Visibility.Collapsed;
        }
    }
}
