// Stand-in: what the phone holds outside the app. Launchers and choosers hand what they would open
// to it, and the phone (PhoneHost, or a test) gives it the file that the next chooser or the camera gets.
using System.Collections.Generic;

namespace WindowsPhone
{
    public static class Device
    {
        /// <summary>What launchers opened, in order ("PhoneCallTask: 10086", ...).</summary>
        public static readonly List<string> Opened = new List<string>();

        /// <summary>The image file that the next chooser or the camera gets.</summary>
        public static string NextFile;

        public static void Open(string what)
        {
            lock (Opened)
            {
                Opened.Add(what);
            }
        }
    }
}
