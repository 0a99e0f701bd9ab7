using System.Net;

namespace Pelvedor
{
    /// <summary>
    /// Network settings shared by every web client of the app; Global stays null until the app
    /// sets it, and the clients then use their own values.
    /// </summary>
    internal class NetworkSettings
    {
        internal static NetworkSettings Global { get; set; }

        /// <summary>
        /// Milliseconds before a request is given up and retried.
        /// </summary>
        internal int RetryTimeout { get; set; } = 60000;

        internal int Threshold { get; set; } = 10;

        internal DecompressionMethods DecompressionMethods { get; set; } = DecompressionMethods.None;
    }
}
