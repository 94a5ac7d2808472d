using System.IO;

namespace ZENDENEX.FUNC
{
    /// <summary>
    /// 上传文件: one file part of a multipart upload.
    /// </summary>
    public class UploadFile
    {
        private readonly Stream stream;

        public UploadFile(string fileName, Stream stream)
        {
            FileName = fileName;
            this.stream = stream;
        }

        public string FileName { get; private set; }

        /// <summary>
        /// From the file name's extension: image/jpeg, image/png, image/gif, else application/octet-stream.
        /// </summary>
        public string ContentType
        {
            get
            {
                switch (Path.GetExtension(FileName ?? string.Empty).ToLower())
                {
                    case ".jpg":
                    case ".jpeg":
                        return "image/jpeg";
                    case ".png":
                        return "image/png";
                    case ".gif":
                        return "image/gif";
                    default:
                        return "application/octet-stream";
                }
            }
        }

        /// <summary>
        /// Copies the whole file, from its start, to output.
        /// </summary>
        public void WriteTo(Stream output)
        {
            if (stream.CanSeek)
            {
                stream.Position = 0;
            }
            stream.CopyTo(output);
        }
    }
}
