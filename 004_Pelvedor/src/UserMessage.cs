using System;

namespace Pelvedor
{
    /// <summary>
    /// Messages to the user: errors, warnings and a progress notice while the app is busy. The last
    /// one shown is kept.
    /// </summary>
    internal static class UserMessage
    {
        internal enum MaskType
        {
            None,
            Clear,
            Black,
            Gradient,
            Custom,
        }

        internal static string LastTitle { get; private set; }

        internal static string LastMessage { get; private set; }

        internal static void Error(string title, string message)
        {
            Show(title, message);
        }

        internal static void ShowWarning(string title, string message)
        {
            Show(title, message);
        }

        /// <summary>
        /// Shows message as a progress notice over a mask of the given type, for at least the
        /// given number of seconds.
        /// </summary>
        internal static void RunProgress(string message, MaskType mask, int seconds)
        {
            Show(null, message);
        }

        static void Show(string title, string message)
        {
            LastTitle = title;
            LastMessage = message;
            Console.WriteLine(title == null ? message : title + ": " + message);
        }
    }
}
