using System.Collections.Generic;

namespace Pelvedor.Logic
{
    partial class LogicEngine
    {
        /// <summary>
        /// Passed to SetBeaconToBeMonitored to end the monitoring of a beacon.
        /// </summary>
        const bool StopMonitoring = false;

        /// <summary>
        /// The beacons monitored for the events, keyed by event name, UUID, major and minor.
        /// </summary>
        readonly HashSet<string> monitoredBeacons = new HashSet<string>();

        bool listeningForShake;

        /// <summary>
        /// Starts or stops monitoring a beacon for the named event.
        /// </summary>
        void SetBeaconToBeMonitored(bool monitor, string eventName, string uuid, int major, int minor)
        {
            var key = eventName + "|" + uuid + "|" + major + "|" + minor;
            if (monitor)
                monitoredBeacons.Add(key);
            else
                monitoredBeacons.Remove(key);
        }

        void StopListeningForShake()
        {
            listeningForShake = false;
        }
    }
}
