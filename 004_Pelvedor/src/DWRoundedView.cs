using UIKit;

namespace Pelvedor
{
	/// <summary>
	/// A view with rounded corners in the colour given, holding the content view inside a margin.
	/// </summary>
	class DWRoundedView : UIView
	{
		const float Margin = 10;

		internal DWRoundedView(UIView content, UIColor color)
		{
			BackgroundColor = color;
			Layer.CornerRadius = Margin;
			Frame = new CoreGraphics.CGRect(0, 0, 260, 120);
			content.Frame = new CoreGraphics.CGRect(Margin, Margin, Frame.Width - 2 * Margin, Frame.Height - 2 * Margin);
			content.BackgroundColor = UIColor.Clear;
			AddSubview(content);
		}
	}
}
