using System;
using CoreMotion;
using Foundation;

namespace Pelvedor.Services
{
    /// <summary>
    /// Watches the motion of the device for shakes. The strength of each motion sample goes to
    /// ShakeTrigger; when that reports a shake, ShakeDetected runs, the samples of the next
    /// SettleSeconds are ignored, and AfterProcessedEnd runs once they are over.
    /// </summary>
    internal class MotionProcessingService
    {
        /// <summary>
        /// The part of the threshold a sample must exceed it by before it counts.
        /// </summary>
        internal const double DEVIATION_FACTOR = 0.1;

        internal const double SettleSeconds = 1.5;

        static readonly MotionProcessingService instance = new MotionProcessingService();

        internal static MotionProcessingService Instance
        {
            get { return instance; }
        }

        /// <summary>
        /// Given the sample interval (seconds) and the strength of a sample, whether it is a shake.
        /// </summary>
        internal static Func<double, double, bool> ShakeTrigger = (interval, value) => false;

        internal static Action ShakeDetected = delegate { };

        internal static Action AfterProcessedEnd = delegate { };

        CMMotionManager motionManager;
        DateTime settledAt = DateTime.MinValue;
        bool settling;

        internal bool Processing { get; private set; }

        internal void Initialize()
        {
            if (motionManager == null)
                motionManager = new CMMotionManager { GyroUpdateInterval = 0.1 };
        }

        /// <summary>
        /// Starts the samples of the device's motion sensor, where the device has one.
        /// </summary>
        internal void StartProcessingMotion()
        {
            Initialize();
            Processing = true;
            if (!motionManager.GyroAvailable)
            {
                Debug.Log(MessageType.Service, "No motion sensor; shakes come only from ProcessSample");
                return;
            }
            motionManager.StartGyroUpdates(NSOperationQueue.MainQueue, (data, error) =>
            {
                if (data == null)
                    return;
                var rate = data.RotationRate;
                ProcessSample(motionManager.GyroUpdateInterval, Math.Sqrt(rate.x * rate.x + rate.y * rate.y + rate.z * rate.z));
            });
        }

        /// <summary>
        /// Handles one motion sample; the result tells whether it was taken as a shake.
        /// </summary>
        internal bool ProcessSample(double interval, double value)
        {
            if (settling)
            {
                if (DateTime.UtcNow < settledAt)
                    return false;
                settling = false;
                AfterProcessedEnd();
            }
            if (!ShakeTrigger(interval, value))
                return false;
            settling = true;
            settledAt = DateTime.UtcNow.AddSeconds(SettleSeconds);
            ShakeDetected();
            return true;
        }
    }
}
