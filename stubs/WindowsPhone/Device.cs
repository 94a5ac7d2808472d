// Stand-in: what the phone holds outside the app. Launchers and choosers hand what they would open
// to it, and the phone (PhoneHost, or a test) gives it the file that the next chooser or the camera gets.
// It also holds the answers for the next message boxes, and what message boxes and toasts showed.
using System.Collections.Generic;
using System.Windows;

namespace WindowsPhone
{
    public static class Device
    {
        /// <summary>What launchers opened, in order ("PhoneCallTask: 10086", ...).</summary>
        public static readonly List<string> Opened = new List<string>();

        /// <summary>What message boxes and toasts showed, in order, until the phone clears it.</summary>
        public static readonly List<string> Shown = new List<string>();

        /// <summary>The phone's answers to the next message boxes.</summary>
        public static readonly Queue<MessageBoxResult> Answers = new Queue<MessageBoxResult>();

        /// <summary>The exception that closed the app, if one did.</summary>
        public static System.Exception Crash;

        /// <summary>The image file that the next chooser or the camera gets.</summary>
        public static string NextFile;

        /// <summary>The camera's shutter key pressed half way, as the user does.</summary>
        public static void PressShutterKeyHalfway()
        {
            Microsoft.Devices.CameraButtons.PressHalfway();
        }

        public static void Open(string what)
        {
            lock (Opened)
            {
                Opened.Add(what);
            }
        }

        public static void Show(string what)
        {
            lock (Shown)
            {
                Shown.Add(what);
            }
        }

        internal static MessageBoxResult TakeAnswer()
        {
            lock (Answers)
            {
                return Answers.Count > 0 ? Answers.Dequeue() : MessageBoxResult.None;
            }
        }
    }
}
