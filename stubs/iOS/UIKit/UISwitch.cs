// Stand-in of the iOS SDK: a switch keeps its state and its on colour; SetState changes the state
// without sending ValueChanged, as on iOS.
using System;
using CoreGraphics;
using Foundation;

namespace UIKit
{
	public class UISwitch : UIControl
	{
		public UISwitch () { }
		public UISwitch (CGRect frame) : base (frame) { }
		protected internal UISwitch (IntPtr handle) : base (handle) { }

		public virtual bool On { get; set; }
		public virtual UIColor OnTintColor { get; set; }

		public virtual void SetState (bool newState, bool animated)
		{
			On = newState;
		}
	}
}
