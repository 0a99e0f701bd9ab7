/*
 * Hosts another controller's content: the constructor takes the view of the given controller and
 * adds it as a subview of its own view, and layout is left to UIViewController.
 */
using System;
using UIKit;
using CoreGraphics;

namespace Pelvedor
{
	internal class DeviceSimulationWrapViewController : UIViewController
	{
		const float Navbar_Compensation = 20;

		UIViewController synth;
		public UIViewController Root { get; private set;}
		UIView wrapped;

		UIView[] edges;

		public DeviceSimulationWrapViewController (UIViewController ctrl, AMDeviceSimulation device)
		{

			
			
			// Reading View loads that controller's view if it has not been loaded yet, and the
			// same happens to this controller's own view on the next line.
			wrapped = ctrl.View;

			View.AddSubview(wrapped);
		}

		public DeviceSimulationWrapViewController (nint ptr) : base ((IntPtr)ptr)
		{
		}

		public override void ViewDidLayoutSubviews ()
		{
			base.ViewDidLayoutSubviews ();
		}
	}
}
