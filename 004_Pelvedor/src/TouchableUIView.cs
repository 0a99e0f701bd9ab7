using System;
using UIKit;

namespace Pelvedor
{
	/// <summary>
	/// A view that reports the touches on it as events, for the object it is attached to.
	/// </summary>
	class TouchableUIView : UIControl
	{
		/// <summary>
		/// The controller or row the view belongs to.
		/// </summary>
		public object AttachedViewController { get; set; }

		public event EventHandler TouchUpInsideEvent
		{
			add { AddTarget(value, UIControlEvent.TouchUpInside); }
			remove { RemoveTarget(value, UIControlEvent.TouchUpInside); }
		}

		public event EventHandler TouchDownEvent
		{
			add { AddTarget(value, UIControlEvent.TouchDown); }
			remove { RemoveTarget(value, UIControlEvent.TouchDown); }
		}

		public event EventHandler TouchCancelEvent
		{
			add { AddTarget(value, UIControlEvent.TouchCancel); }
			remove { RemoveTarget(value, UIControlEvent.TouchCancel); }
		}
	}
}
