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

        /// <summary>
        /// Runs every handler of the event, one after another, with no sender; nothing when there
        /// are none.
        /// </summary>
        internal static void InvokeAll(this EventHandler handler)
        {
            if (handler == null)
                return;
            foreach (EventHandler h in handler.GetInvocationList())
                h(null, EventArgs.Empty);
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
