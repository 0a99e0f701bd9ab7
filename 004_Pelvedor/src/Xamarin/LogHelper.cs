using System.Globalization;

namespace Pelvedor.Xamarin
{
    /// <summary>
    /// Writes a line to the app's output (the device log); with arguments the text is a format string.
    /// </summary>
    internal static class LogHelper
    {
        internal static void LogWriteLine(string text, params object[] args)
        {
            if (args == null || args.Length == 0)
            {
                System.Console.WriteLine(text);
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
            System.Console.WriteLine(line);
        }
    }
}
