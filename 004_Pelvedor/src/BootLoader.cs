using System;
using System.Threading;
using ICSharpCode.SharpZipLib.Zip;
using System.Security.Cryptography;

namespace Pelvedor
{
    /// <summary>
    /// Runs start-up work on a background thread and reports progress and completion through
    /// events.
    /// </summary>
    class BootLoader
    {
        int percentage;   

        string message;

        AutoResetEvent notify;

        Thread worker;

        /// <summary>
        /// Static, so the counter is shared by every loader in the process, while MyTask belongs to
        /// one instance.
        /// </summary>
        static int LastTask;

        int MyTask;

        public string drawing;

        public object UserState;

        int delayToStart;

        int waitTimeForCompletion;

        public int DelayToStart
        {
            set
            {
            }
        }

        public int WaitTimeForCompletion
        {
            set
            {
            }
        }

        void CheckForUpdate(ProgressCallback progress, object userData)
        {
        }

        public event EventHandler<ProgressEventArgs> Progress;

        public event EventHandler<CompletedEventArgs> Completed;

        public void Cancel()
        {
        }

        void FireCompleted(System.Exception error)
        {
        }

        /// <summary>
        /// Defaults of -1 and null act as "no change" markers, which lets a caller update only the
        /// percentage or only the message.
        /// </summary>
        void UpdateProgress(int perc = -1, string msg = null)
        {
        }

        void Notifier()
        {
        }

        void DoWork(object userstate)
        {
        }

        internal delegate void WorkActionDelegate(ProgressCallback progress, object userState);

        /// <summary>
        /// Public field that any caller can replace; it must match WorkActionDelegate's
        /// progress-plus-state signature.
        /// </summary>
        public WorkActionDelegate WorkAction;
    }
}
