// Stand-in for System.Windows.Media.ImageSource, and for BitmapSource, BitmapImage, WriteableBitmap and
// the SaveJpeg extension (Microsoft.Phone) in System.Windows.Media.Imaging: SetSource decodes the image
// into RGBA pixels with StbImageSharp, and SaveJpeg encodes them with StbImageWriteSharp. A BitmapImage
// made from a URI only holds the URI; nothing downloads or draws it.
using System;
using System.IO;

namespace System.Windows.Media
{
    public abstract class ImageSource
    {
    }
}

namespace System.Windows.Media.Imaging
{
    public abstract class BitmapSource : ImageSource
    {
        public int PixelWidth { get; protected set; }

        public int PixelHeight { get; protected set; }

        /// <summary>RGBA, four bytes a pixel, row by row.</summary>
        internal byte[] Rgba { get; set; }

        public void SetSource(Stream streamSource)
        {
            StbImageSharp.ImageResult image = StbImageSharp.ImageResult.FromStream(streamSource, StbImageSharp.ColorComponents.RedGreenBlueAlpha);
            PixelWidth = image.Width;
            PixelHeight = image.Height;
            Rgba = image.Data;
        }
    }

    public class BitmapImage : BitmapSource
    {
        public BitmapImage()
        {
        }

        public BitmapImage(Uri uriSource)
        {
            UriSource = uriSource;
        }

        public Uri UriSource { get; set; }
    }

    public class WriteableBitmap : BitmapSource
    {
        public WriteableBitmap(BitmapSource source)
        {
            PixelWidth = source.PixelWidth;
            PixelHeight = source.PixelHeight;
            Rgba = source.Rgba == null ? null : (byte[])source.Rgba.Clone();
        }
    }

    public static class Extensions
    {
        /// <summary>Writes the bitmap as JPEG. The size is the bitmap's own; orientation is ignored.</summary>
        public static void SaveJpeg(this WriteableBitmap bitmap, Stream targetStream, int targetWidth, int targetHeight, int orientation, int quality)
        {
            new StbImageWriteSharp.ImageWriter().WriteJpg(bitmap.Rgba, bitmap.PixelWidth, bitmap.PixelHeight,
                StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, targetStream, quality);
        }
    }
}
