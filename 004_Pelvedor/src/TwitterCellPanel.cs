using UIKit;

namespace Pelvedor
{
	/// <summary>
	/// A panel of a tweet's row: one line of text.
	/// </summary>
	internal class TwitterCellPanel : UIView
	{
		public TwitterCellPanel ()
		{
			panelLabel = new UILabel ();
			AddSubview (panelLabel);
		}

		public UILabel panelLabel { get; private set; }

		public override void LayoutSubviews ()
		{
			base.LayoutSubviews ();
			panelLabel.Frame = Bounds;
		}
	}
}
