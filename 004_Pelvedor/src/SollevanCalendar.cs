using System;

namespace Pelvedor
{
    /// <summary>
    /// Date arithmetic for stored times.
    /// </summary>
    internal static class SollevanCalendar
    {
        /// <summary>
        /// The time shifted by offset; a zero offset keeps it as it is.
        /// </summary>
        internal static DateTime AddOffset(DateTime time, TimeSpan offset)
        {
            return time + offset;
        }
    }
}
