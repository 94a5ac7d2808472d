// Stand-in for Microsoft.Phone.Tasks: the phone's launchers and choosers. A launcher hands what it
// would open to the phone (WindowsPhone.Device.Open, "WebBrowserTask: http://..."), which shows it.
// A photo chooser returns the image file that the phone was given (WindowsPhone.Device.NextFile),
// raising Completed on the UI thread as the phone does when the app comes back; no file is a cancel.
using System;
using System.IO;
using System.Windows.Threading;
using WindowsPhone;

namespace Microsoft.Phone.Tasks
{
    public enum TaskResult
    {
        None,
        OK,
        Cancel
    }

    public enum MediaLocationType
    {
        None,
        Install,
        Data
    }

    public class TaskEventArgs : EventArgs
    {
        public TaskEventArgs()
        {
        }

        public TaskEventArgs(TaskResult taskResult)
        {
            TaskResult = taskResult;
        }

        public Exception Error { get; set; }

        public TaskResult TaskResult { get; set; }
    }

    public class PhotoResult : TaskEventArgs
    {
        public PhotoResult()
        {
        }

        public PhotoResult(TaskResult taskResult) : base(taskResult)
        {
        }

        public Stream ChosenPhoto { get; internal set; }

        public string OriginalFileName { get; internal set; }
    }

    public abstract class ChooserBase<TTaskEventArgs> where TTaskEventArgs : TaskEventArgs
    {
        public event EventHandler<TTaskEventArgs> Completed;

        public abstract void Show();

        /// <summary>Raises Completed on the UI thread, after the app is back.</summary>
        protected void Complete(TTaskEventArgs e)
        {
            Dispatcher.UI.BeginInvoke(() =>
            {
                EventHandler<TTaskEventArgs> completed = Completed;
                if (completed != null)
                {
                    completed(this, e);
                }
            });
        }
    }

    public class PhotoChooserTask : ChooserBase<PhotoResult>
    {
        public override void Show()
        {
            Complete(PhotoFromDevice("PhotoChooserTask"));
        }

        /// <summary>The file that the phone was given, as the chosen photo; none is a cancel.</summary>
        internal static PhotoResult PhotoFromDevice(string task)
        {
            string file = Device.NextFile;
            Device.Open(task + ": " + (string.IsNullOrEmpty(file) ? "cancel" : file));
            if (string.IsNullOrEmpty(file))
            {
                return new PhotoResult(TaskResult.Cancel);
            }
            try
            {
                PhotoResult result = new PhotoResult(TaskResult.OK);
                result.ChosenPhoto = new MemoryStream(File.ReadAllBytes(file));
                result.OriginalFileName = Path.GetFullPath(file);
                return result;
            }
            catch (IOException ex)
            {
                PhotoResult result = new PhotoResult(TaskResult.Cancel);
                result.Error = ex;
                return result;
            }
        }
    }

    public class CameraCaptureTask : ChooserBase<PhotoResult>
    {
        public override void Show()
        {
            Complete(PhotoChooserTask.PhotoFromDevice("CameraCaptureTask"));
        }
    }

    public class WebBrowserTask
    {
        public Uri Uri { get; set; }

        public void Show()
        {
            Device.Open("WebBrowserTask: " + (Uri == null ? string.Empty : Uri.OriginalString));
        }
    }

    public class PhoneCallTask
    {
        public string PhoneNumber { get; set; }

        public void Show()
        {
            Device.Open("PhoneCallTask: " + PhoneNumber);
        }
    }

    public class SmsComposeTask
    {
        public string Body { get; set; }

        public void Show()
        {
            Device.Open("SmsComposeTask: " + Body);
        }
    }

    public class MediaPlayerLauncher
    {
        public Uri Media { get; set; }

        public MediaLocationType Location { get; set; }

        public void Show()
        {
            Device.Open("MediaPlayerLauncher: " + (Media == null ? string.Empty : Media.OriginalString));
        }
    }
}
