/*
 * Control that calls ApplyTheme on its owning view controller on each layout pass, if that
 * controller implements IApplyTheme.
 */
using Foundation;
using UIKit;

namespace Pelvedor
{
	class UIThemeControl : UIControl
	{
		IApplyTheme controller;

		public UIThemeControl (UIViewController ctrl)
		{
			// Null when the controller does not implement IApplyTheme, which makes LayoutSubviews
			// skip the call.
			controller = ctrl as IApplyTheme;
		}
		
		public override void LayoutSubviews ()
		{
			base.LayoutSubviews ();
			controller?.ApplyTheme ();
		}

		protected override void Dispose (bool disposing)
		{
			controller = null;
			base.Dispose (disposing);
		}
	}
}
