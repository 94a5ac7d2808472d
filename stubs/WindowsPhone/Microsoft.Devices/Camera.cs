// Stand-in for Microsoft.Devices: the phone's camera. Its preview is the image file that the phone
// was given (WindowsPhone.Device.NextFile), read again on each GetPreviewBufferY so a new file is seen,
// fitted and centred on a white 640 × 480 preview. Initialized is raised on the UI thread shortly
// after the camera is created, as on the phone. A disposed camera refuses to focus, as on the phone;
// the shutter key is pressed half way when the phone says so (WindowsPhone.Device.PressShutterKeyHalfway).
using System;
using System.IO;
using System.Windows;
using System.Windows.Media;
using System.Windows.Threading;
using StbImageSharp;
using WindowsPhone;

namespace Microsoft.Devices
{
    public class CameraOperationCompletedEventArgs : EventArgs
    {
    }

    public abstract class Camera
    {
        public event EventHandler<CameraOperationCompletedEventArgs> Initialized;

        public Size PreviewResolution { get; protected set; }

        /// <summary>The sensor's angle to the portrait screen; the phone's back camera reports 90.</summary>
        public double Orientation { get; protected set; }

        protected bool Disposed { get; private set; }

        /// <summary>Releases the camera; it holds nothing to release, but refuses to focus after it.</summary>
        public void Dispose()
        {
            Disposed = true;
        }

        protected void RaiseInitialized()
        {
            EventHandler<CameraOperationCompletedEventArgs> initialized = Initialized;
            if (initialized != null)
            {
                initialized(this, new CameraOperationCompletedEventArgs());
            }
        }
    }

    public class PhotoCamera : Camera
    {
        public const int PreviewWidth = 640;
        public const int PreviewHeight = 480;

        public PhotoCamera()
        {
            PreviewResolution = new Size(PreviewWidth, PreviewHeight);
            Orientation = 90;
            Dispatcher.UI.BeginInvoke(RaiseInitialized);
        }

        /// <summary>Fills pixels with the preview's luminance, PreviewWidth × PreviewHeight bytes, row after row.</summary>
        public void GetPreviewBufferY(byte[] pixels)
        {
            if (pixels == null)
            {
                throw new ArgumentNullException("pixels");
            }
            int count = Math.Min(pixels.Length, PreviewWidth * PreviewHeight);
            for (int i = 0; i < count; i++)
            {
                pixels[i] = 255;
            }
            ImageResult image = ReadImage(Device.NextFile);
            if (image == null)
            {
                return;
            }
            // Fitted (nearest pixel) and centred.
            double scale = Math.Min((double)PreviewWidth / image.Width, (double)PreviewHeight / image.Height);
            int width = Math.Max(1, (int)(image.Width * scale));
            int height = Math.Max(1, (int)(image.Height * scale));
            int left = (PreviewWidth - width) / 2;
            int top = (PreviewHeight - height) / 2;
            for (int y = 0; y < height; y++)
            {
                int sourceRow = Math.Min(image.Height - 1, (int)(y / scale)) * image.Width;
                for (int x = 0; x < width; x++)
                {
                    int i = (top + y) * PreviewWidth + left + x;
                    if (i < count)
                    {
                        pixels[i] = image.Data[sourceRow + Math.Min(image.Width - 1, (int)(x / scale))];
                    }
                }
            }
        }

        public void Focus()
        {
            if (Disposed)
            {
                throw new ObjectDisposedException("PhotoCamera");
            }
        }

        /// <summary>The file as grey bytes; null when there is none or it is no image (a blank preview).</summary>
        private static ImageResult ReadImage(string file)
        {
            if (string.IsNullOrEmpty(file) || !File.Exists(file))
            {
                return null;
            }
            try
            {
                return ImageResult.FromMemory(File.ReadAllBytes(file), ColorComponents.Grey);
            }
            catch (Exception)
            {
                return null;
            }
        }
    }

    public static class CameraButtons
    {
        /// <summary>The shutter key pressed half way.</summary>
        public static event EventHandler ShutterKeyHalfPressed;

        internal static void PressHalfway()
        {
            EventHandler pressed = ShutterKeyHalfPressed;
            if (pressed != null)
            {
                pressed(null, EventArgs.Empty);
            }
        }
    }

    public static class CameraVideoBrushExtensions
    {
        public static void SetSource(this VideoBrush brush, Camera camera)
        {
            brush.Source = camera;
        }
    }
}
