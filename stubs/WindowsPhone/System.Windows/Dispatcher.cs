// Stand-in for System.Windows.Threading.Dispatcher: the phone's one UI thread. Work handed to
// BeginInvoke waits in a queue until the phone (PhoneHost, or a test) runs it on that thread.
using System;
using System.Collections.Generic;
using System.Threading;

namespace System.Windows.Threading
{
    public class DispatcherOperation
    {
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
                next();
                ran++;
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
