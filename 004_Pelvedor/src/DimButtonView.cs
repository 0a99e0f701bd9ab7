using UIKit;

namespace Pelvedor
{
	/// <summary>
	/// A dimmed cover behind a floating view; tapping its button dismisses the view.
	/// </summary>
	internal class DimButtonView : UIView
	{
		internal UIButton DimButton { get; private set; }

		internal DimButtonView ()
		{
			BackgroundColor = UIColor.Black;
			Alpha = 0.5f;
			DimButton = UIButton.FromType (UIButtonType.Custom);
			AddSubview (DimButton);
		}
	}
}
