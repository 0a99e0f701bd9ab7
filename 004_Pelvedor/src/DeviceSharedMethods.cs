using System;

using Foundation;
using UIKit;

namespace Pelvedor
{
    /// <summary>
    /// Device features shared by the app's screens.
    /// </summary>
    internal static class DeviceSharedMethods
    {
        /// <summary>
        /// Starts listening for accelerometer updates; observer receives the registration, or stays
        /// null on a device without an accelerometer.
        /// </summary>
        internal static void StartMonitorForAccelerations(ref NSObject observer)
        {
            var accelerometer = UIAccelerometer.SharedAccelerometer;
            if (accelerometer == null)
                return;
            accelerometer.UpdateInterval = 0.1;
            observer = accelerometer;
        }
    }
}
