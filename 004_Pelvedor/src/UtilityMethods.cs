using System;
using System.Threading.Tasks;

using Foundation;

namespace Pelvedor
{
    /// <summary>
    /// Runs work on the main loop, on a worker thread or after a delay.
    /// </summary>
    internal static class UtilityMethods
    {
        internal static void RunOnMainThread(Action action)
        {
            NSRunLoop.Main.Enqueue(action);
        }

        internal static void RunInWorkerThread(Action action)
        {
            Task.Run(action);
        }

        internal static void PerformAfterDelay(float seconds, Action action)
        {
            NSTimer.CreateScheduledTimer(TimeSpan.FromSeconds(seconds), timer => action());
        }
    }
}
