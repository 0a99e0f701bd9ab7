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

        public void Dispose()
        {
            Cancel();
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
        /// Only pings the manager with the unchanged info; any cancel state must be decided inside
        /// PingTimer.
        /// </summary>
        public void Cancel()
        {
            mgr.PingTimer(Info);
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
            internal int Id;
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

        static PulseTimerManager Current = new PulseTimerManager();

        public void PingTimer(TimerInfo timer)
        {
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
