using System;
using System.Globalization;
using System.IO;
using System.Net.Sockets;
using System.Threading;

namespace Pelvedor.Services
{
    /// <summary>
    /// Keeps the device in step with the clock of a time server: the server answers a connection
    /// on its port with one line, its time in the date mask. The offset of the server's clock and
    /// the roundtrip of the last exchange are kept.
    /// </summary>
    internal static class NetworkTimeProtocol
    {
        internal const string DateMask = "yyyy-MM-dd'T'HH:mm:ss.fff'Z'";

        /// <summary>
        /// The host of the time server, from the settings; without one the device's clock is used
        /// as it is.
        /// </summary>
        internal static string Server { get; set; }

        static double offsetMilliseconds;
        static int roundtripMilliseconds;

        /// <summary>
        /// How far the server's clock is ahead of the device's, in milliseconds.
        /// </summary>
        internal static double OffsetInMilliseconds
        {
            get { return offsetMilliseconds; }
        }

        /// <summary>
        /// Asks the time server for its time on a worker thread; synchronized is then called with
        /// whether the server answered.
        /// </summary>
        internal static void Synchronize(int port, string mask, Action<bool> synchronized)
        {
            ThreadPool.QueueUserWorkItem(state =>
            {
                bool answered = false;
                if (!string.IsNullOrWhiteSpace(Server))
                {
                    try
                    {
                        var sent = DateTime.UtcNow;
                        string stamp;
                        using (var client = new TcpClient())
                        {
                            port = LaunchHelper.TimeServerPort(port);
                            if (!client.ConnectAsync(Server, port).Wait(5000))
                                throw new TimeoutException("No answer from the time server " + Server + ":" + port);
                            client.ReceiveTimeout = 5000;
                            using (var reader = new StreamReader(client.GetStream()))
                                stamp = reader.ReadLine();
                        }
                        var received = DateTime.UtcNow;
                        roundtripMilliseconds = (int)(received - sent).TotalMilliseconds;
                        CalculateOffsetInMilliseconds(stamp, Across(sent, received), mask);
                        answered = true;
                    }
                    catch (Exception e)
                    {
                        Debug.LogError(MessageType.Service, "Time synchronization failed: {0}", e.Message);
                    }
                }
                synchronized(answered);
            });
        }

        /// <summary>
        /// The roundtrip of the last exchange with the time server, in milliseconds.
        /// </summary>
        internal static int ComputeRoundtripDelay()
        {
            return roundtripMilliseconds;
        }

        /// <summary>
        /// The moment halfway between sending and receiving: when the server read its clock.
        /// </summary>
        internal static DateTime Across(DateTime sent, DateTime received)
        {
            return sent + TimeSpan.FromTicks((received - sent).Ticks / 2);
        }

        /// <summary>
        /// Takes the server's time stamp, read at the given moment of the device's clock (UTC), as
        /// the new offset; the result is that offset in milliseconds.
        /// </summary>
        internal static double CalculateOffsetInMilliseconds(string timestamp, DateTime at, string mask = DateMask)
        {
            var server = DateTime.ParseExact(timestamp.Trim(), mask, CultureInfo.InvariantCulture,
                DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal);
            offsetMilliseconds = (server - at).TotalMilliseconds;
            return offsetMilliseconds;
        }
    }
}
