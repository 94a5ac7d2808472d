// Stand-in for the C# port of zxing that the QR page uses (com.google.zxing, .common, .qrcode): a thin
// adapter that hands the decoding on to ZXing.Net. A luminance source serves grey bytes (0 black,
// 255 white), a row or the whole matrix; QRCodeReader.decode throws ReaderException when the frame
// holds no readable code, as the port does.
using System;
using ZxBinaryBitmap = ZXing.BinaryBitmap;
using ZxHybridBinarizer = ZXing.Common.HybridBinarizer;
using ZxLuminanceSource = ZXing.LuminanceSource;
using ZxQRCodeReader = ZXing.QrCode.QRCodeReader;
using ZxReaderException = ZXing.ReaderException;
using ZxResult = ZXing.Result;

namespace com.google.zxing
{
    /// <summary>A grey image of Width × Height bytes, row after row.</summary>
    public abstract class LuminanceSource
    {
        protected LuminanceSource(int width, int height)
        {
            Width = width;
            Height = height;
        }

        public int Width { get; private set; }

        public int Height { get; private set; }

        /// <summary>The whole image, Width × Height bytes.</summary>
        public abstract byte[] Matrix { get; }

        /// <summary>Row y, into row when it is large enough.</summary>
        public abstract byte[] getRow(int y, byte[] row);
    }

    public abstract class Binarizer
    {
        internal abstract ZXing.Binarizer Inner { get; }
    }

    public class BinaryBitmap
    {
        internal readonly ZxBinaryBitmap Inner;

        public BinaryBitmap(Binarizer binarizer)
        {
            if (binarizer == null)
            {
                throw new ArgumentNullException("binarizer");
            }
            Inner = new ZxBinaryBitmap(binarizer.Inner);
        }
    }

    public class Result
    {
        internal Result(ZxResult result)
        {
            Text = result.Text;
        }

        public string Text { get; private set; }
    }

    public class ReaderException : Exception
    {
        public ReaderException()
        {
        }

        public ReaderException(string message) : base(message)
        {
        }
    }

    /// <summary>Serves an own luminance source to ZXing.Net.</summary>
    internal sealed class ZxSource : ZxLuminanceSource
    {
        private readonly LuminanceSource source;

        public ZxSource(LuminanceSource source) : base(source.Width, source.Height)
        {
            this.source = source;
        }

        public override byte[] Matrix
        {
            get { return source.Matrix; }
        }

        public override byte[] getRow(int y, byte[] row)
        {
            return source.getRow(y, row);
        }
    }
}

namespace com.google.zxing.common
{
    public class HybridBinarizer : Binarizer
    {
        private readonly ZxHybridBinarizer inner;

        public HybridBinarizer(LuminanceSource source)
        {
            inner = new ZxHybridBinarizer(new ZxSource(source));
        }

        internal override ZXing.Binarizer Inner
        {
            get { return inner; }
        }
    }
}

namespace com.google.zxing.qrcode
{
    public class QRCodeReader
    {
        private readonly ZxQRCodeReader inner = new ZxQRCodeReader();

        /// <summary>The QR code in the image; throws ReaderException when none can be read.</summary>
        public Result decode(BinaryBitmap image)
        {
            ZxResult result;
            try
            {
                result = inner.decode(image.Inner);
            }
            catch (ZxReaderException ex)
            {
                throw new ReaderException(ex.Message);
            }
            if (result == null)
            {
                throw new ReaderException("no QR code found");
            }
            return new Result(result);
        }
    }
}
