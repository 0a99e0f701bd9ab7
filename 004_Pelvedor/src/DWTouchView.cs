using System;
using Foundation;
using UIKit;
using CoreGraphics;

namespace Pelvedor
{
	/// <summary>
	/// A view that hands the touches on it to its Touch handler: down when a finger touches it,
	/// up when it leaves, and whether the touch was cancelled.
	/// </summary>
	internal class DWTouchView : UIView
	{
		public DWTouchView (CGRect frame) : base (frame)
		{
			UserInteractionEnabled = true;
		}

		/// <summary>
		/// Takes the touches, the event, whether the finger is down and whether the touch was cancelled.
		/// </summary>
		public Action<NSSet, UIEvent, bool, bool> Touch { get; set; }

		public override void TouchesBegan (NSSet touches, UIEvent evt)
		{
			Touch?.Invoke (touches, evt, true, false);
		}

		public override void TouchesEnded (NSSet touches, UIEvent evt)
		{
			Touch?.Invoke (touches, evt, false, false);
		}

		public override void TouchesCancelled (NSSet touches, UIEvent evt)
		{
			Touch?.Invoke (touches, evt, false, true);
		}
	}
}
