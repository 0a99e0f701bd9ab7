using System;
using Pelvedor.Services;

namespace Pelvedor
{
    /// <summary>
    /// Keeps track of the errors the app recovers from: each is written to the app's error log.
    /// </summary>
    internal static class MetricsService
    {
        internal static void TrackError(Exception exception)
        {
            if (exception == null)
                return;

            Debug.LogError(MessageType.Service, "{0}: {1}", exception.GetType().Name, exception.ToString());
        }

        /// <summary>
        /// The error with where it happened (an object whose properties say so, e.g. new { Method = ... }).
        /// </summary>
        internal static void TrackError(Exception exception, object details)
        {
            if (exception == null)
                return;

            Debug.LogError(MessageType.Service, "{0}: {1} ({2})", exception.GetType().Name, exception.ToString(), details);
        }
    }
}
