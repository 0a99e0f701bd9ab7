using System.Globalization;

namespace Pelvedor.Xamarin
{
    /// <summary>
    /// Writes a line to the app's debug output; with arguments the text is a format string.
    /// </summary>
    internal static class LogHelper
    {
        internal static void LogWriteLine(string text, params object[] args)
        {
            if (args == null || args.Length == 0)
            {
                Debug.WriteLine(text);
                return;
            }
            string line;
            try
            {
                line = string.Format(CultureInfo.InvariantCulture, text, args);
            }
            catch (System.FormatException)
            {
                line = text + " " + string.Join(", ", args);
            }
            Debug.WriteLine(line);
        }
    }
}
