using System;
using System.Collections.Generic;
using System.Linq;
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
        internal const string cacheKeyUserId = "LastKnownUserId";

        /// <summary>
        /// Writes the start-up steps to the console.
        /// </summary>
        internal static readonly BootLog logger = new BootLog();

        /// <summary>
        /// Keeps values across launches, such as the image cache and the last user.
        /// </summary>
        internal static CacheProvider cacheProvider = CacheProvider.DefaultCacheProvider;

        /// <summary>
        /// The runtime descriptor a download delivered (e.g. its "splash" address); null when the
        /// app starts from its installation.
        /// </summary>
        internal static IDictionary<string, object> jsonDescriptor;

        /// <summary>
        /// Clears the cached configuration, so the next launch reads it again.
        /// </summary>
        internal static void delCache()
        {
            jsonDescriptor = null;
            cacheProvider.Clear();
        }

        /// <summary>
        /// Queues the start-up of the given pages: one task per page reports progress, then
        /// pagesLoaded gets the pages (and the error, if a step failed), then completed is called
        /// with a continuation that ends the boot.
        /// </summary>
        internal static void EnqueueInitializationTasks<TPage>(IEnumerable<TPage> pages, System.Action<Action> completed,
            Action<IEnumerable<TPage>, Exception> pagesLoaded, Action<float, float, object> progress)
        {
            var list = (pages ?? Enumerable.Empty<TPage>()).ToList();
            Exception error = null;
            for (int i = 0; i < list.Count; i++)
            {
                var page = list[i];
                var step = i + 1;
                TaskQueue.EnqueueTask("Initialize " + page, name =>
                {
                    try
                    {
                        progress((float)step / list.Count, 1f, page);
                    }
                    catch (Exception ex)
                    {
                        error = ex;
                    }
                }, false);
            }
            TaskQueue.EnqueueTask("Pages", name =>
            {
                pagesLoaded(list, error);
                // The boot ends after the work the pages queued.
                TaskQueue.EnqueueTask("Boot", next => completed(() => Initializing = false), false);
            }, false);
        }

        internal static bool Initializing { get; private set; } = true;

        /// <summary>
        /// True while the boot loader's work runs (the app is starting); the id of that run.
        /// </summary>
        internal static bool Executing { get { return Initializing; } }

        internal static Guid ProcessGuid { get; } = Guid.NewGuid();

        /// <summary>
        /// The controller shown by StartActivity when the type asked for is not a controller.
        /// </summary>
        Type placeholder;

        internal static BootLoader CreateInstance(Type placeholder)
        {
            return new BootLoader { placeholder = placeholder };
        }

        /// <summary>
        /// Makes a controller of the given type and shows it, on the main thread, as the content of
        /// the key window's root controller.
        /// </summary>
        internal void StartActivity(Type activity)
        {
            var type = activity != null && typeof(UIKit.UIViewController).IsAssignableFrom(activity) ? activity : placeholder;
            if (type == null)
                return;
            UtilityMethods.RunOnMainThread(() =>
            {
                var window = UIKit.UIApplication.SharedApplication.KeyWindow;
                if (window == null || window.RootViewController == null)
                    return;
                window.RootViewController.SetContentViewController((UIKit.UIViewController)Activator.CreateInstance(type));
            });
        }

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
                delayToStart = value;
            }
        }

        public int WaitTimeForCompletion
        {
            set
            {
                waitTimeForCompletion = value;
            }
        }

        /// <summary>
        /// The work done when no WorkAction is set: reports that there is nothing to update.
        /// </summary>
        void CheckForUpdate(ProgressCallback progress, object userData)
        {
            progress(100, "Up to date");
        }

        /// <summary>
        /// Starts the work on a background thread, after DelayToStart milliseconds.
        /// </summary>
        public void Start(object userState = null)
        {
            UserState = userState;
            MyTask = Interlocked.Increment(ref LastTask);
            notify = new AutoResetEvent(false);
            var notifier = new Thread(Notifier) { IsBackground = true, Name = "BootLoader notifier " + MyTask };
            notifier.Start();
            worker = new Thread(DoWork) { IsBackground = true, Name = "BootLoader " + MyTask };
            worker.Start(userState);
        }

        public event EventHandler<ProgressEventArgs> Progress;

        public event EventHandler<CompletedEventArgs> Completed;

        bool cancelled;
        bool done;

        public void Cancel()
        {
            cancelled = true;
        }

        /// <summary>
        /// Whether the work has finished (done, failed or cancelled).
        /// </summary>
        public bool WasCompleted
        {
            get { return done; }
        }

        void FireCompleted(System.Exception error)
        {
            done = true;
            notify.Set();
            Completed?.Invoke(this, new CompletedEventArgs(error, cancelled));
        }

        /// <summary>
        /// Defaults of -1 and null act as "no change" markers, which lets a caller update only the
        /// percentage or only the message.
        /// </summary>
        void UpdateProgress(int perc = -1, string msg = null)
        {
            if (perc != -1)
                percentage = perc;
            if (msg != null)
                message = msg;
            notify.Set();
        }

        /// <summary>
        /// Raises Progress each time the progress changes, until the work is done.
        /// </summary>
        void Notifier()
        {
            while (true)
            {
                notify.WaitOne();
                if (done)
                    return;
                Progress?.Invoke(this, new ProgressEventArgs { Percentage = percentage, Message = message });
            }
        }

        void DoWork(object userstate)
        {
            if (delayToStart > 0)
                Thread.Sleep(delayToStart);
            try
            {
                if (!cancelled)
                    (WorkAction ?? new WorkActionDelegate(CheckForUpdate))((perc, msg) => UpdateProgress(perc, msg), userstate);
                FireCompleted(null);
            }
            catch (System.Exception ex)
            {
                FireCompleted(ex);
            }
        }

        internal delegate void WorkActionDelegate(ProgressCallback progress, object userState);

        /// <summary>
        /// Public field that any caller can replace; it must match WorkActionDelegate's
        /// progress-plus-state signature.
        /// </summary>
        public WorkActionDelegate WorkAction;

        /// <summary>
        /// A step of the loader's queue: a call whose handlers report how it ended; T is what
        /// its handler gets.
        /// </summary>
        internal delegate void Action<T>();

        readonly Queue<Action<object>> queue = new Queue<Action<object>>();

        /// <summary>
        /// Queues the steps; Start runs the queue, one step after the other.
        /// </summary>
        internal void Add(params Action<object>[] actions)
        {
            lock (queue)
                foreach (var action in actions)
                    queue.Enqueue(action);
            if (WorkAction == null)
                WorkAction = RunQueue;
        }

        /// <summary>
        /// Raised when the queue has run; Retry when a step failed (the rest stays queued).
        /// </summary>
        internal event EventHandler UnBoot;

        internal event EventHandler Retry;

        /// <summary>
        /// How long, in seconds, a step's call may take.
        /// </summary>
        internal static int Timeout = 30;

        /// <summary>
        /// The result and the state of the step that completed last.
        /// </summary>
        internal object lastResult;

        internal object lastTag;

        void RunQueue(ProgressCallback progress, object userState)
        {
            while (true)
            {
                Action<object> step;
                lock (queue)
                {
                    if (queue.Count == 0)
                        break;
                    step = queue.Dequeue();
                }
                try
                {
                    step();
                }
                catch (System.Exception ex)
                {
                    Debug.Error("BootLoader step failed: {0}", ex);
                    Retry?.Invoke(this, EventArgs.Empty);
                    return;
                }
            }
            UnBoot?.Invoke(this, EventArgs.Empty);
        }
    }
}
