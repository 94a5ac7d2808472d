// Stand-in for System.Windows.Controls.Image: holds its source; the phone's screen shows the source's URI.
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace System.Windows.Controls
{
    public class Image : FrameworkElement
    {
        public ImageSource Source { get; set; }

        public Stretch Stretch { get; set; }

        /// <summary>
        /// ImageOpened and ImageFailed are never raised in this stub, unlike Silverlight, which
        /// raises them when the source loads or fails.
        /// </summary>
        public event RoutedEventHandler ImageOpened;

        public event EventHandler<ExceptionRoutedEventArgs> ImageFailed;

        internal override string ScreenText()
        {
            BitmapImage bitmap = Source as BitmapImage;
            if (bitmap != null && bitmap.UriSource != null)
            {
                return "(image " + bitmap.UriSource.OriginalString + ")";
            }
            return Source == null ? null : "(image)";
        }
    }
}
