// Stand-in for System.Windows.Resources.StreamResourceInfo: a package file's stream, as Application.GetResourceStream
// returns it.
using System.IO;

namespace System.Windows.Resources
{
    public class StreamResourceInfo
    {
        public StreamResourceInfo(Stream stream, string contentType)
        {
            Stream = stream;
        }

        public Stream Stream { get; private set; }
    }
}
