using System;
using System.Collections.Generic;
using System.Threading;

namespace Pelvedor
{
    /// <summary>
    /// Handle for one scheduled task; every setter writes into the shared TimerInfo and then pings
    /// the manager so the change takes effect.
    /// </summary>
    internal class PulseTimer : IDisposable
    {
        readonly PulseTimerManager mgr;

        PulseTimerManager.TimerInfo Info;

        public PulseTimer(PulseTimerManager manager, PulseTimerManager.TimerInfo info)
        {
            mgr = manager;
            Info = info;
        }

        /// <summary>
        /// A one-shot timer that runs action once dueTime has passed.
        /// </summary>
        public PulseTimer(TimeSpan dueTime, Action action)
            : this(PulseTimerManager.Current, new PulseTimerManager.TimerInfo { StartAt = DateTime.Now + dueTime })
        {
            Action = action;
        }

        public void Dispose()
        {
            var onStopped = onStop;
            onStop = null;
            onStopped?.Invoke(ticks == 0);
            Cancel();
        }

        int ticks;
        Action<bool> onStop;

        /// <summary>
        /// A timer that runs tick on the main thread every interval milliseconds, started at once;
        /// disposing it stops it and tells stopped whether it never ticked (a short press).
        /// </summary>
        public PulseTimer(Action tick, int interval, Action<bool> stopped)
            : this(interval)
        {
            onStop = stopped;
            Elapsed += (sender, e) => UtilityMethods.RunOnMainThread(() =>
            {
                if (!Enabled)
                    return;
                ticks++;
                tick();
            });
            Start();
        }

        /// <summary>
        /// Ticks every milliseconds from now on.
        /// </summary>
        public void ResetWithSpeed(int milliseconds)
        {
            SetInterval(TimeSpan.FromMilliseconds(milliseconds));
        }

        /// <summary>
        /// Runs the timer's action once, as soon as the main loop is free.
        /// </summary>
        public void RunOnce()
        {
            StartAt = DateTime.Now;
        }

        public long Interval
        {
            set
            {
                Info.Interval = value;
                mgr.PingTimer(Info);
            }
        }

        public DateTime StartAt
        {
            set
            {
                Info.StartAt = value;
                mgr.PingTimer(Info);
            }
        }
        public DateTime StopAt
        {
            set
            {
                Info.StopAt = value;
                mgr.PingTimer(Info);
            }
        }

        public Action Action
        {
            set
            {
                Info.Action = value;
                mgr.PingTimer(Info);
            }
        }

        /// <summary>
        /// A cancelled timer has no action left; PingTimer then drops it.
        /// </summary>
        public void Cancel()
        {
            Info.Action = null;
            mgr.PingTimer(Info);
        }

        volatile bool running;
        volatile bool stopped;

        /// <summary>
        /// True while work given to RunInBackground runs.
        /// </summary>
        public bool IsRunning
        {
            get { return running; }
        }

        /// <summary>
        /// Runs the work on a background thread of that name; the timer is running until it ends.
        /// </summary>
        public void RunInBackground(string name, Action work)
        {
            running = true;
            stopped = false;
            var thread = new Thread(() =>
            {
                try { work(); }
                finally { running = false; }
            }) { Name = name, IsBackground = true };
            thread.Start();
        }

        /// <summary>
        /// Waits the milliseconds on the background work's thread and gives the time waited;
        /// nothing is waited for a time below one or once the timer is stopped.
        /// </summary>
        public int WaitFor(int milliseconds)
        {
            if (milliseconds <= 0 || stopped)
                return 0;
            Thread.Sleep(milliseconds);
            return milliseconds;
        }

        /// <summary>
        /// Ends the waits of the background work.
        /// </summary>
        public void StopTimer()
        {
            stopped = true;
        }

        double period;

        /// <summary>
        /// A timer that raises Elapsed every interval milliseconds once started (once only without
        /// AutoReset).
        /// </summary>
        public PulseTimer(double interval)
            : this(PulseTimerManager.Current, new PulseTimerManager.TimerInfo())
        {
            period = interval;
        }

        public bool AutoReset { get; set; } = true;

        /// <summary>
        /// A timer whose Time, Repeats and OnComplete are set before it is enabled.
        /// </summary>
        public PulseTimer()
            : this(0d)
        {
        }

        /// <summary>
        /// The milliseconds until the timer completes (between ticks when it repeats).
        /// </summary>
        public int Time
        {
            set { period = value; }
        }

        public bool Repeats
        {
            get { return AutoReset; }
            set { AutoReset = value; }
        }

        /// <summary>
        /// Runs on the main thread each time the timer completes.
        /// </summary>
        public Action OnComplete
        {
            set { Elapsed += (sender, e) => UIKit.UIApplication.SharedApplication.BeginInvokeOnMainThread(value); }
        }

        bool enabled;

        /// <summary>
        /// Whether the timer runs: setting it starts or stops it.
        /// </summary>
        public bool Enabled
        {
            get { return enabled; }
            set
            {
                if (value)
                    Start();
                else
                    Stop();
            }
        }

        /// <summary>
        /// The view whose main thread Elapsed is raised on.
        /// </summary>
        public Foundation.NSObject ControlToExecuteMethodOn { get; set; }

        public event EventHandler<PulseTimerElapsedEventArgs> Elapsed;

        DateTime started;

        /// <summary>
        /// A timer that raises Elapsed every interval once started.
        /// </summary>
        public PulseTimer(TimeSpan interval)
            : this(interval.TotalMilliseconds)
        {
        }

        EventHandler timerEvent;

        /// <summary>
        /// The handler run on every tick once started, in place of the one set before.
        /// </summary>
        public EventHandler InvokeOnTimerEvent
        {
            set
            {
                if (timerEvent == null)
                    Elapsed += (sender, e) => timerEvent?.Invoke(sender, e);
                timerEvent = value;
            }
        }

        public void SetInterval(TimeSpan interval)
        {
            period = interval.TotalMilliseconds;
            if (Enabled && AutoReset)
                Interval = (long)period;
        }

        public void Start()
        {
            enabled = true;
            started = DateTime.Now;
            Info.Interval = AutoReset ? (long)period : 0;
            Info.StartAt = DateTime.Now.AddMilliseconds(period);
            Action = OnElapsed;
        }

        public void Stop()
        {
            enabled = false;
            Cancel();
        }

        void OnElapsed()
        {
            if (!AutoReset)
                enabled = false;
            var elapsed = Elapsed;
            if (elapsed == null)
                return;
            var args = new PulseTimerElapsedEventArgs(DateTime.Now - started);
            if (ControlToExecuteMethodOn != null)
                ControlToExecuteMethodOn.InvokeOnMainThread(() => elapsed(this, args));
            else
                elapsed(this, args);
        }

        /// <summary>
        /// A timer that runs tick on the main thread every interval milliseconds once started,
        /// until tick returns false.
        /// </summary>
        public PulseTimer(Func<bool> tick, ulong interval)
            : this(interval)
        {
            Elapsed += (sender, e) => UtilityMethods.RunOnMainThread(() =>
            {
                if (Enabled && !tick())
                    Stop();
            });
        }

        /// <summary>
        /// A timer that runs the work on the main thread every interval seconds, started at once.
        /// </summary>
        public PulseTimer(Action work, double seconds)
            : this(seconds * 1000)
        {
            Elapsed += (sender, e) => UtilityMethods.RunOnMainThread(work);
            Start();
        }
    }

    internal class PulseTimerManager
    {
        /// <summary>
        /// Runs a worker thread over its own list of timers.
        /// </summary>
        class Pulser
        {
            List<TimerInfo> timers = new List<TimerInfo>();
            /// <summary>
            /// Index 0 wakes the worker and index 1 suspends it; the two roles must not be swapped.
            /// </summary>
            AutoResetEvent[] signals = new AutoResetEvent[2];
            Thread worker;

            public string Name { get; set; }

            public void Suspend()
            {
                signals[1].Set();
            }

            public void Wakeup()
            {
                signals[0].Set();
            }

            /// <summary>
            /// Sets the wake signal after Abort so a worker blocked on a wait can unwind, and Join
            /// returns only when it has exited.
            /// </summary>
            public void Shutdown()
            {
                if (worker != null)
                {
                    worker.Abort();
                    signals[0].Set();
                    worker.Join();
                    worker = null;
                }
            }

            public void Add(TimerInfo timedtask)
            {
            }

            void PulserProc()
            {
            }

            void Process(TimerInfo timer)
            {
            }
        }

        internal class TimerInfo
        {
            /// <summary>
            /// Shared across all instances and not locked, so ids are unique only when created on
            /// one thread.
            /// </summary>
            static int LastId = 0;
            internal int Id = ++LastId;
            public long NextTick { get; set; }
            public long StartTick { get; set; }
            public long Interval { get; set; }
            public DateTime StartAt { get; set; }
            public DateTime StopAt { get; set; }
            public Action Action { get; set; }
        }

        Pulser[] pulsers = null;
        /// <summary>
        /// Index of the pulser that got the last timer, for spreading new timers across pulsers.
        /// </summary>
        int lastUsed = 0;

        internal static PulseTimerManager Current = new PulseTimerManager();

        readonly Dictionary<int, Foundation.NSTimer> scheduled = new Dictionary<int, Foundation.NSTimer>();

        /// <summary>
        /// (Re)schedules the timer on the main loop from its current settings: it first runs at
        /// StartAt, then every Interval milliseconds when Interval is set, until StopAt. A timer
        /// without an action is dropped.
        /// </summary>
        public void PingTimer(TimerInfo timer)
        {
            lock (scheduled)
            {
                Foundation.NSTimer old;
                if (scheduled.TryGetValue(timer.Id, out old))
                {
                    old.Invalidate();
                    scheduled.Remove(timer.Id);
                }
                if (timer.Action == null || (timer.StopAt != default(DateTime) && timer.StopAt <= DateTime.Now))
                    return;
                var due = timer.StartAt - DateTime.Now;
                if (due < TimeSpan.Zero)
                    due = TimeSpan.Zero;
                // A timer with an interval repeats on the main loop (first after its interval), as a
                // repeating NSTimer does; a one-shot timer runs once at StartAt.
                scheduled[timer.Id] = timer.Interval > 0
                    ? Foundation.NSTimer.CreateRepeatingScheduledTimer(TimeSpan.FromMilliseconds(timer.Interval), t => Fire(timer, t))
                    : Foundation.NSTimer.CreateScheduledTimer(due, t => Fire(timer, t));
            }
        }

        void Fire(TimerInfo timer, Foundation.NSTimer fired)
        {
            if (timer.Interval <= 0)
                lock (scheduled)
                    scheduled.Remove(timer.Id);
            var action = timer.Action;
            if (action == null || (timer.StopAt != default(DateTime) && timer.StopAt <= DateTime.Now))
            {
                fired.Invalidate();
                return;
            }
            action();
        }

        internal static void Suspend()
        {
        }

        internal static void Wakeup()
        {
        }

        internal static void Shutdown()
        {
        }
    }
}
