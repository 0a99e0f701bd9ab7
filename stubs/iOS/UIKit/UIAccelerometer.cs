// Stand-in of the iOS SDK: the accelerometer of a device without one; no reading ever arrives.
using System;
using Foundation;

namespace UIKit
{
	public class UIAccelerometer : NSObject
	{
		public UIAccelerometer () { }

		public static UIAccelerometer SharedAccelerometer { get; } = new UIAccelerometer ();

		public virtual double UpdateInterval { get; set; }
		public virtual NSObject Delegate { get; set; }

		public event EventHandler<UIAccelerometerEventArgs> Acceleration {
			add { }
			remove { }
		}
	}

	public class UIAccelerometerDelegate : NSObject
	{
		public UIAccelerometerDelegate () { }
		protected internal UIAccelerometerDelegate (IntPtr handle) : base (handle) { }

		public virtual void DidAccelerate (UIAccelerometer accelerometer, UIAcceleration acceleration) { }
	}

	public class UIAcceleration : NSObject
	{
		public virtual double X => 0;
		public virtual double Y => 0;
		public virtual double Z => 0;
		public virtual double Time => 0;
	}

	public class UIAccelerometerEventArgs : EventArgs
	{
		public UIAccelerometerEventArgs (UIAcceleration acceleration) { Acceleration = acceleration; }
		public UIAcceleration Acceleration { get; set; }
	}
}
