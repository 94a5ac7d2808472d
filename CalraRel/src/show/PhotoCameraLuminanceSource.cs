using System;
using com.google.zxing;

namespace CalraRel.show
{
    /// <summary>
    /// 相机预览的亮度源：PhotoCamera.GetPreviewBufferY 填入的 Y 平面，供 zxing 解码
    /// </summary>
    public class PhotoCameraLuminanceSource : LuminanceSource
    {
        /// <summary>
        /// 预览的亮度数据，宽×高个字节，逐行排列
        /// </summary>
        public byte[] PreviewBufferY { get; private set; }

        public PhotoCameraLuminanceSource(int width, int height)
            : base(width, height)
        {
            PreviewBufferY = new byte[width * height];
        }

        /// <summary>
        /// 整幅图像的亮度
        /// </summary>
        public override byte[] Matrix
        {
            get { return PreviewBufferY; }
        }

        /// <summary>
        /// 第 y 行的亮度；row 不够长时另建一行
        /// </summary>
        public override byte[] getRow(int y, byte[] row)
        {
            if (row == null || row.Length < Width)
            {
                row = new byte[Width];
            }

            Array.Copy(PreviewBufferY, y * Width, row, 0, Width);
            return row;
        }
    }
}
