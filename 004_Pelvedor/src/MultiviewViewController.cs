using UIKit;

namespace Pelvedor
{
	/// <summary>
	/// A screen that shows its sub views beside each other in landscape and above each other in
	/// portrait.
	/// </summary>
	class MultiviewViewController : UIViewController
	{
		internal void RotateSubView(bool landscape)
		{
			var views = View.Subviews;
			if (views.Length == 0)
				return;
			var bounds = View.Bounds;
			for (int i = 0; i < views.Length; i++)
			{
				views[i].Frame = landscape
					? new CoreGraphics.CGRect(bounds.Width * i / views.Length, 0, bounds.Width / views.Length, bounds.Height)
					: new CoreGraphics.CGRect(0, bounds.Height * i / views.Length, bounds.Width, bounds.Height / views.Length);
			}
		}
	}
}
