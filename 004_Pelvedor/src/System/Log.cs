using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using Pelvedor;

namespace System
{
    internal class Log : INotifyPropertyChanged
    {
        static readonly char[] SEPARATORS = new [] {
            '.'
        };

        public enum Level {
            Trace,
            Debug,
            Info,
            Warning,
            Error,
            Critical,
            Complaint
        }

        /// <summary>
        /// The log kept on the device: mailed to the app's makers and deleted.
        /// </summary>
        internal static LogDeviceMemory DeviceMemory { get; } = new LogDeviceMemory();

        /// <summary>
        /// Writes this session's log to the device's log folder (a file of the session).
        /// </summary>
        internal static void FlushLogsOnMainThread()
        {
            var folder = Top.Folders.Data.Log;
            IO.Directory.CreateDirectory(folder);
            IO.File.AppendAllLines(IO.Path.Combine(folder, "session.log"), (CurrentLog ?? new List<LogItem>()).Select(entry => entry.Message));
        }

        /// <summary>
        /// Adds the entries of an earlier session (kept as data) to the log; done when added.
        /// </summary>
        internal static System.Threading.Tasks.Task AppendTempLog(Valvonix.Lib.Base.RCData data)
        {
            return System.Threading.Tasks.Task.Run(() => {
                if (data != null)
                    Info(data.Format());
            });
        }

        [Serializable]
        internal class LogItem
        {
            string session;

            public string Session
            {
                set
                {
                    session = value;
                }
            }

            int volgNr;

            public int VolgNr
            {
                set
                {
                    volgNr = value;
                }
            }

            Level level;

            public Level Level
            {
                get
                {
                    return level;
                }
                set
                {
                    level = value;
                }
            }

            long timestamp;

            public long Timestamp
            {
                get
                {
                    return timestamp;
                }
                set
                {
                    timestamp = value;
                }
            }

            string threadId;

            public string ThreadID
            {
                get
                {
                    return threadId;
                }
                set
                {
                    threadId = value;
                }
            }

            string message;

            public string Message
            {
                get
                {
                    return message;
                }
                set
                {
                    message = value;
                }
            }

            /// <summary>
            /// Who answers for the entry (a name and how to reach him).
            /// </summary>
            public string Responsible { get; set; }
        }

        internal List<string> AllCategories = new List<string>();

        string[] categories = new string[0];

        internal string[] Categories
            {
                get
                {
                    return categories;
                }
                private set
                {
                    categories = value;
                }
            }

        internal static Log Current;

        int counter;

        /// <summary>
        /// Ring buffers for the live log, the server log and errors.
        /// </summary>
        CyclicList<LogItem> log = new CyclicList<LogItem>();

        CyclicList<LogItem> server = new CyclicList<LogItem>();

        CyclicList<LogItem> errors = new CyclicList<LogItem>();

        static string session;

        static object loglock = new object();

        /// <summary>
        /// Receives every saved entry, with the <see cref="Log"/> that saved it.
        /// </summary>
        internal static event Action<object, LogItem> OnSaveLog;

        /// <summary>
        /// Receives the console lines in place of Console.Error when set.
        /// </summary>
        internal static event Action<string> OnPrint;

        public event PropertyChangedEventHandler PropertyChanged;

        static Level minOutputLevel = Level.Trace;

        internal static Level MinOutputLevel
            {
                set
                {
                    minOutputLevel = value;
                }
            }

        internal static List<LogItem> CurrentLog
            {
                get
                {
                    return Current.log.ToList();
                }
            }

        internal static string AppSession
            {
                get
                {
                    Log.Current.Info("Session", session);

                    return session;
                }
            }

        internal static List<LogItem> ServerLog
            {
                get
                {
                    Log.Current.Info("Session", session);

                    return new List<LogItem>(Current.server.ToList());
                }
            }

        internal static List<LogItem> LiveLog
            {
                get
                {
                    return Current.log.ToList();
                }
            }

        static void WriteToServerLog(object log, LogItem item)
            {
                var target = log as Log;

                if (target != null)
                    target.server.Add(item);
            }

        static void WriteToGuardian(object log, LogItem item)
            {
                Guardian.Current[item.Message] = item;
            }

        /// <summary>
        /// Prints only levels at or above minOutputLevel; messages starting with "hockeyapp" omit
        /// the time, thread and categories.
        /// </summary>
        static void WriteToConsole(object log, LogItem item)
            {
                if(item.Level >= minOutputLevel)
                {
                    var time = Log.Timestamp(item.Timestamp);

                    // The handler is copied to a local so a concurrent unsubscribe cannot null it
                    // between the check and the call.
                    var p = OnPrint;

                    var source = log as Log;

                    var str = "*** " + item.Level.ToString().ToUpper() +
                              (item.Message.StartsWith("hockeyapp") ? "" : " " +
                               time + " - " + item.ThreadID + " - " +
                               (source == null ? "" : string.Join(" - ", source.categories)) + "***\n" +
                               item.Message);

                    if (p != null)
                        p(str);
                    else
                        Console.Error.WriteLine(str);
                }
            }

        static void SendToUsage(object log, LogItem item)
            {
            }

        /// <summary>
        /// Sets whether this <see cref="Log"/> should echo each log entry to console.
        /// </summary>
        internal static bool EchoToConsole
            {
                // Removing the handler before adding it keeps WriteToConsole subscribed at most
                // once.
                set
                {
                    OnSaveLog -= WriteToConsole;

                    if (value)
                        OnSaveLog += WriteToConsole;

                    _echoToConsole = value;
                }
            }

        private static bool _echoToConsole;

        /// <summary>
        /// The session id is made once per process; the default handlers are attached only while no
        /// handler is subscribed.
        /// </summary>
        public Log()
        {
            if (session == null)
                session = DateTime.Now.ToString("yyyyMMddHHmmss") + "-" + StringUtils.RandomString(8, 12);

            if (OnSaveLog == null)  //if null, add the write function to the event
            {
                OnSaveLog += WriteToServerLog;
                OnSaveLog += WriteToConsole;
                OnSaveLog += SendToUsage;
            }

            EchoToConsole = true;
        }

        readonly string prefix;

        /// <summary>
        /// The current stack, for messages that must show where they were raised.
        /// </summary>
        internal static string StackTrace
        {
            get
            {
                return System.Environment.StackTrace;
            }
        }

        /// <summary>
        /// Formats a LogItem timestamp (ticks of local time) as time of day.
        /// </summary>
        internal static string Timestamp(long ticks)
        {
            return new DateTime(ticks).ToString("HH:mm:ss.fff");
        }

        /// <summary>
        /// The log the static methods write to; made on first use when none is set.
        /// </summary>
        static Log Default
        {
            get
            {
                lock (loglock)
                {
                    if (Current == null)
                        Current = new Log();

                    return Current;
                }
            }
        }

        internal static void Trace(string message, params object[] args)
        {
            Default.Save(Level.Trace, message, args);
        }

        internal static void Debug(string message, params object[] args)
        {
            Default.Save(Level.Debug, message, args);
        }

        internal static void Info(string message, params object[] args)
        {
            Default.Save(Level.Info, message, args);
        }

        internal static void Warning(string message, params object[] args)
        {
            Default.Save(Level.Warning, message, args);
        }

        internal static void Error(string message, params object[] args)
        {
            Default.Save(Level.Error, message, args);
        }

        internal static void Error(Exception e)
        {
            Default.Exception(e);
        }

        /// <summary>
        /// Logs the message under the part of the runtime it comes from.
        /// </summary>
        internal static void Debug(Pelvedor.LogClass logClass, string message)
        {
            Default.Save(Level.Debug, logClass + ": " + message, null);
        }

        internal static void Error(Pelvedor.LogClass logClass, string message)
        {
            Default.Save(Level.Error, logClass + ": " + message, null);
        }

        /// <summary>
        /// Logs the exception as an error raised in context.
        /// </summary>
        internal static void LogError(string context, Exception e)
        {
            Default.Save(Level.Error, context + ": " + (e == null ? "null exception" : e.ToString()), null);
        }

        /// <summary>
        /// Appends the server log to Logs/[session].log in the cache folder and empties it.
        /// </summary>
        internal static void SaveLogs()
        {
            var current = Default;
            List<LogItem> items;

            lock (loglock)
            {
                items = current.server.ToList();
                current.server = new CyclicList<LogItem>();
            }

            if (items.Count == 0)
                return;

            var folder = IO.Path.Combine(Dirs.Cache, "Logs");

            IO.Directory.CreateDirectory(folder);
            IO.File.AppendAllLines(IO.Path.Combine(folder, session + ".log"),
                                   items.Select(item => Timestamp(item.Timestamp) + " " + item.Level + " " + item.ThreadID + " " + item.Message));
        }

        internal void Info(object message, params object[] args)
        {
            Save(Level.Info, Convert.ToString(message), args);
        }

        internal void Error(object message, params object[] args)
        {
            Save(Level.Error, Convert.ToString(message), args);
        }

        internal void Exception(Exception e)
        {
            Save(Level.Error, e == null ? "null exception" : e.ToString(), null);
        }

        /// <summary>
        /// Formats the message with its arguments; arguments the message has no place for are
        /// appended, so ("StartTask", error) logs both.
        /// </summary>
        static string Format(string message, object[] args)
        {
            message = message ?? "";

            if (args == null || args.Length == 0)
                return message;

            try
            {
                var formatted = string.Format(message, args);

                if (formatted != message)
                    return formatted;
            }
            catch (FormatException)
            {
            }

            return message + " " + string.Join(" ", args);
        }

        /// <summary>
        /// Keeps the entry in the live log (and errors in the error log), then hands it to the
        /// OnSaveLog handlers.
        /// </summary>
        void Save(Level level, string message, object[] args)
        {
            LogItem item;

            lock (loglock)
            {
                item = new LogItem
                {
                    Session = session,
                    VolgNr = ++counter,
                    Level = level,
                    Timestamp = DateTime.Now.Ticks,
                    ThreadID = Thread.CurrentThread.ManagedThreadId.ToString(),
                    Message = Format(message, args)
                };

                log.Add(item);

                if (level >= Level.Error)
                    errors.Add(item);
            }

            var handlers = OnSaveLog;

            if (handlers != null)
                handlers(this, item);
        }

        void Notify(string propertyName)
        {
            var handler = PropertyChanged;

            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Safe writes the specified line using all available means of writing to the system output in case of software failure
        /// </summary>
        /// <param name="msg">The line to write.</param>
        internal static void SafeWrite(string msg)
        {
            // Each writer is tried on its own, so a failure in one still lets the other run.
            new[] {
                () => Console.WriteLine(msg),
                () => System.Diagnostics.Debug.WriteLine(msg)
            }.ForEach(x =>
                    {
                        try
                        {
                            x();
                        }
                        catch(Exception e)
                        {
                            // The failure is reported through Log.Current, which must be set by
                            // then.
                            Log.Current.Error("SafeWrite: " + msg);
                            Log.Current.Exception(e);
                        }
                    });
        }

        /// <summary>
        /// Adds a category to the log. Categories are shown on each console output line
        /// </summary>
        /// <param name="value">The category to add.</param>
        public void AddCategory(string value)
        {
            // Categories are replaced with a new array instead of being changed in place, so
            // WriteToConsole can read them while they change.
            var list = categories.List<string>();

            // This overload does not skip duplicates, unlike the params overload.
            list.Add(value);

            categories = list.ToArray();
            Notify("Categories");
        }

        /// <summary>
        /// Removes the category.
        /// </summary>
        /// <param name="value">The category to remove.</param>
        public void RemoveCategory(string value)
        {
            var list = categories.List<string>();

            list.Remove(value);

            categories = list.ToArray();
            Notify("Categories");
        }

        /// <summary>
        /// Adds categories to the log. Categories are shown on each console output line
        /// </summary>
        /// <param name="values">The categories to add.</param>
        public void AddCategory(params string[] values)
        {
            var list = categories.List<string>();

            list.AddRange(from value in values
                          where!list.Contains(value)
                          select value);

            categories = list.ToArray();
            Notify("Categories");
        }

        /// <summary>
        /// Removes categories from the console output
        /// </summary>
        /// <param name="values">The categories to remove.</param>
        public void RemoveCategory(params string[] values)
        {
            var list = categories.List<string>();

            list.RemoveAll(v => values.Contains(v));
            categories = list.ToArray();
            Notify("Categories");
        }

        /// <summary>
        /// Clears all categories from the log.
        /// </summary>
        public void ClearCategories()
        {
            categories = new string[0];
            Notify("Categories");
        }

        /// <summary>
        /// Writes the message of the severity and category to the debug output; the source may be null.
        /// </summary>
        internal static void Dump(object source, string message, ErrorSeverity severity, LogCategories category)
        {
            System.Diagnostics.Debug.WriteLine(string.Format("[{0}/{1}] {2}{3}", severity, category, source != null ? source + ": " : string.Empty, message));
        }
    }
}
