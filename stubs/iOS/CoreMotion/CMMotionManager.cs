// Stand-in of the iOS SDK: the motion manager of a device without a gyroscope; no updates are ever delivered.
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
		public bool GyroAvailable => false;
		public bool GyroActive { get; private set; }
		public double GyroUpdateInterval { get; set; }

		public void StartGyroUpdates (NSOperationQueue queue, CMGyroHandler handler)
		{
		}

		public void StopGyroUpdates ()
		{
			GyroActive = false;
		}
	}
}
