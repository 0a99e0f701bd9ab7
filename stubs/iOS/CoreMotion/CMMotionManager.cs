// Stand-in of the iOS SDK: the motion manager of a device whose gyroscope lies still: no update is delivered
// until the host's input shakes the device (`shake`); then every manager with gyro updates running gets a
// sample of a strong rotation on the queue it named.
using System.Collections.Generic;
using Foundation;

namespace CoreMotion
{
	public struct CMRotationRate
	{
		public double x;
		public double y;
		public double z;
	}

	public class CMGyroData : NSObject
	{
		public CMRotationRate RotationRate { get; set; }
	}

	public delegate void CMGyroHandler (CMGyroData gyroData, NSError error);

	public class CMMotionManager : NSObject
	{
		static readonly List<CMMotionManager> updating = new List<CMMotionManager> ();

		NSOperationQueue gyroQueue;
		CMGyroHandler gyroHandler;

		public bool GyroAvailable => true;
		public bool GyroActive { get; private set; }
		public double GyroUpdateInterval { get; set; }

		public void StartGyroUpdates (NSOperationQueue queue, CMGyroHandler handler)
		{
			gyroQueue = queue ?? NSOperationQueue.MainQueue;
			gyroHandler = handler;
			GyroActive = true;
			if (!updating.Contains (this))
				updating.Add (this);
		}

		public void StopGyroUpdates ()
		{
			GyroActive = false;
			gyroHandler = null;
			updating.Remove (this);
		}

		// The host's `shake`: a rotation of 10 radians a second about each axis.
		internal static string HostShake (string argument)
		{
			if (updating.Count == 0)
				return "Nothing listens to the device's motion.";
			foreach (var manager in updating.ToArray ()) {
				var handler = manager.gyroHandler;
				var data = new CMGyroData { RotationRate = new CMRotationRate { x = 10, y = 10, z = 10 } };
				manager.gyroQueue.AddOperation (() => handler?.Invoke (data, null));
			}
			return null;
		}
	}
}
