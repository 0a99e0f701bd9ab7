using System.Xml.Linq;

using Pelvedor.Xamarin;

namespace Pelvedor
{
    /// <summary>
    /// Logs what the app's definitions lack.
    /// </summary>
    internal static class AMLogger
    {
        /// <summary>
        /// Logs an error of the given kind when the element has no child element (the part named
        /// by what) to work with.
        /// </summary>
        internal static bool Assert(XElement xml, AMExceptionType type, string what)
        {
            if (xml != null && xml.HasElements)
                return true;
            LogHelper.LogWriteLine("{0}: {1} element has no {2}", type, xml?.Name.LocalName, what);
            return false;
        }

        /// <summary>
        /// Logs the widget of the item that is opened.
        /// </summary>
        internal static void LogWidget(ApplicationItem item)
        {
            LogHelper.LogWriteLine("Widget {0}: {1}", item.Widget, item.Caption);
        }
    }
}
