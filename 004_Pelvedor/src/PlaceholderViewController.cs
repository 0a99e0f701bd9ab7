using System;

using UIKit;
using Foundation;
using Pelvedor;
using CoreGraphics;

namespace Pelvedor
{
	[Widget("Placeholder")]
	class PlaceholderViewController : UIViewController, ISupportsApplicationItem
	{
        ApplicationItem applicationItem;
	    public ApplicationItem ApplicationItem
	    {
	        set { applicationItem = value; }
	    }
		public PlaceholderViewController ()
		{
		}
		
		public PlaceholderViewController (IntPtr ptr) : base(ptr)
		{
		}

		public override void DidReceiveMemoryWarning ()
		{
			base.DidReceiveMemoryWarning ();
		}
		
		public override void ViewDidLoad ()
		{
			base.ViewDidLoad ();
				
			// The item's BackgroundColorCode property (hex) colours the view. Light gray is used when
			// no item or no background colour value is present.
			var backgroundColorCode = applicationItem != null ? applicationItem ["BackgroundColorCode"] : null;
			View.BackgroundColor = ColorUtility.ColorFromHex (backgroundColorCode) ?? UIColor.LightGray;
        }

		/// <summary>
		/// The empty override makes unknown selectors sent to this controller do nothing instead of
		/// reaching the base.
		/// </summary>
		public override void DoesNotRecognizeSelector (ObjCRuntime.Selector sel)
		{
		}
	}
}
