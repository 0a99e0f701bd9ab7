using System;

namespace System
{
    /// <summary>
    /// The log as a file of entries: hands out each entry after the log has saved it.
    /// </summary>
    internal static class LogFile
    {
        /// <summary>
        /// Fires after a log entry is saved (the log's OnSaveLog handlers).
        /// </summary>
        internal static event Action<object, Log.LogItem> AfterLogCreated
        {
            add { Log.OnSaveLog += value; }
            remove { Log.OnSaveLog -= value; }
        }
    }
}
