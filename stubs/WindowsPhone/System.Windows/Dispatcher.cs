// Stand-in for System.Windows.Threading.Dispatcher: the phone's one UI thread. Work handed to
// BeginInvoke waits in a queue until the phone (PhoneHost, or a test) runs it on that thread. An exception
// that the work throws goes to Application.UnhandledException; unhandled, it closes the app (Device.Crash).
// Also DispatcherTimer, which ticks on that thread.
using System;
using System.Collections.Generic;
using System.Threading;

namespace System.Windows.Threading
{
    public class DispatcherOperation
    {
    }

    public class DispatcherTimer
    {
        private Timer timer;

        public TimeSpan Interval { get; set; }

        public bool IsEnabled
        {
            get { return timer != null; }
        }

        public event EventHandler Tick;

        public void Start()
        {
            Stop();
            Timer started = null;
            started = new Timer(_ => Dispatcher.UI.BeginInvoke(() =>
            {
                if (timer == started && Tick != null)
                {
                    Tick(this, EventArgs.Empty);
                }
            }));
            timer = started;
            started.Change(Interval, Interval > TimeSpan.Zero ? Interval : TimeSpan.FromMilliseconds(1));
        }

        public void Stop()
        {
            if (timer != null)
            {
                timer.Dispose();
                timer = null;
            }
        }
    }

    public class Dispatcher
    {
        private readonly Queue<Action> queue = new Queue<Action>();
        private Thread thread;

        /// <summary>The one dispatcher of the phone's UI thread.</summary>
        public static readonly Dispatcher UI = new Dispatcher();

        public DispatcherOperation BeginInvoke(Action a)
        {
            lock (queue)
            {
                queue.Enqueue(a);
                Monitor.PulseAll(queue);
            }
            return new DispatcherOperation();
        }

        public DispatcherOperation BeginInvoke(Delegate d, params object[] args)
        {
            return BeginInvoke(() => d.DynamicInvoke(args));
        }

        public bool CheckAccess()
        {
            return thread == null || thread == Thread.CurrentThread;
        }

        /// <summary>Makes the calling thread the UI thread.</summary>
        public void Attach()
        {
            thread = Thread.CurrentThread;
        }

        /// <summary>Runs the queued work on the calling (UI) thread; waits up to timeout for the first item. Returns how many ran.</summary>
        public int RunPending(TimeSpan timeout)
        {
            int ran = 0;
            while (true)
            {
                Action next;
                lock (queue)
                {
                    if (queue.Count == 0 && ran == 0 && timeout > TimeSpan.Zero)
                    {
                        Monitor.Wait(queue, timeout);
                    }
                    if (queue.Count == 0)
                    {
                        return ran;
                    }
                    next = queue.Dequeue();
                }
                ran++;
                if (!Invoke(next))
                {
                    return ran;
                }
            }
        }

        /// <summary>Runs a on the calling (UI) thread as the phone runs app code: an exception goes to
        /// Application.UnhandledException, and unhandled it closes the app. False when it did.</summary>
        internal bool Invoke(Action a)
        {
            try
            {
                a();
                return true;
            }
            catch (Exception ex)
            {
                Exception error = ex is System.Reflection.TargetInvocationException && ex.InnerException != null ? ex.InnerException : ex;
                Application app = Application.Current;
                if (app != null && app.RaiseUnhandledException(error))
                {
                    return true;
                }
                WindowsPhone.Device.Crash = error;
                WindowsPhone.Device.Show("app closed by an unhandled exception: " + error);
                Clear();
                return false;
            }
        }

        /// <summary>Drops the queued work (the app closed).</summary>
        internal void Clear()
        {
            lock (queue)
            {
                queue.Clear();
            }
        }

        public int Pending
        {
            get { lock (queue) { return queue.Count; } }
        }
    }
}

namespace System.Windows
{
    public class Deployment
    {
        private static readonly Deployment current = new Deployment();

        public static Deployment Current
        {
            get { return current; }
        }

        public System.Windows.Threading.Dispatcher Dispatcher
        {
            get { return System.Windows.Threading.Dispatcher.UI; }
        }
    }
}
