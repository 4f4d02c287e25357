// Stand-in for Silverlight's dispatcher (System.Windows.Threading): one thread runs the queued work, the
// timers' ticks and the web completions, each later than the call that caused it.
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;

namespace System.Windows.Threading
{
    public class Dispatcher
    {
        readonly Queue<Action> _queue = new Queue<Action>();

        public void BeginInvoke(Action a)
        {
            lock (_queue)
            {
                _queue.Enqueue(a);
                Monitor.Pulse(_queue);
            }
        }

        // Runs the queued work on the calling thread until done() holds or the seconds are up; an exception
        // out of the work raises Application.UnhandledException and goes on up unless a handler handles it.
        internal bool Run(Func<bool> done, double seconds)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (!done())
            {
                Action work = null;
                lock (_queue)
                {
                    if (_queue.Count > 0)
                    {
                        work = _queue.Dequeue();
                    }
                    else if (watch.Elapsed.TotalSeconds > seconds)
                    {
                        return false;
                    }
                    else
                    {
                        Monitor.Wait(_queue, 20);
                    }
                }
                try
                {
                    work?.Invoke();
                }
                catch (Exception e) when (Application.Current.RaiseUnhandledException(e))
                {
                }
            }
            return true;
        }
    }

    public class DispatcherTimer
    {
        readonly Dispatcher _dispatcher = Deployment.Current.Dispatcher;
        Timer _timer;

        public TimeSpan Interval { get; set; }

        public event EventHandler Tick;

        public void Start()
        {
            Stop();
            Timer timer = null;
            timer = _timer = new Timer(delegate
            {
                _dispatcher.BeginInvoke(() =>
                {
                    if (_timer == timer)
                    {
                        Tick?.Invoke(this, EventArgs.Empty);
                    }
                });
            }, null, Interval, Interval);
        }

        public void Stop()
        {
            _timer?.Dispose();
            _timer = null;
        }
    }
}
