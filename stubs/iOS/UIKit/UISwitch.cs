// Stand-in of the iOS SDK: a switch keeps its state and its on colour; SetState changes the state
// without sending ValueChanged, as on iOS. The host's `toggle` flips one as a user does.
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

		/// <summary>The host's `toggle [N]`: the user flips the Nth switch on the screen (from the top, 1 when
		/// not given); it changes its state and sends ValueChanged, as a tap on a switch does.</summary>
		internal static string HostToggle (string argument)
		{
			int n = 1;
			if (argument.Length > 0 && (!int.TryParse (argument, out n) || n < 1))
				return "toggle [N]";
			var window = UIApplication.SharedApplication?.KeyWindow;
			var switches = new System.Collections.Generic.List<UISwitch> ();
			Collect (window, switches);
			if (switches.Count < n)
				return "No switch " + n + " on the screen.";
			var control = switches [n - 1];
			if (!control.Enabled)
				return "Nothing happens when switch " + n + " is toggled.";
			control.On = !control.On;
			control.SendActionForControlEvents (UIControlEvent.ValueChanged);
			return null;
		}

		static void Collect (UIView view, System.Collections.Generic.List<UISwitch> switches)
		{
			if (view == null || view.Hidden || view.Alpha <= 0.01f)
				return;
			var control = view as UISwitch;
			if (control != null)
				switches.Add (control);
			foreach (var v in view.Subviews)
				Collect (v, switches);
		}
	}
}
