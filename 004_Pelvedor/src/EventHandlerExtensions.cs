using System;

namespace Pelvedor
{
    internal static class EventHandlerExtensions
    {
        /// <summary>
        /// Checks null first so an event with no subscribers can be raised without throwing.
        /// </summary>
        internal static void SafeInvoke(this EventHandler handler, object sender, EventArgs e)
        {
            if (handler != null)
            {
                handler.Invoke(sender, e);
            }
        }

        internal static void SafeInvoke(this Action action)
        {
            if (action != null)
            {
                action();
            }
        }
    }
}
