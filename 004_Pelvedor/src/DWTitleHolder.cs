using CoreGraphics;
using UIKit;

namespace Pelvedor
{
	/// <summary>
	/// The navigation bar's title view holding the title image, 200 by 36 points.
	/// </summary>
	internal class DWTitleHolder : UIView
	{
		public DWTitleHolder(UIView content)
			: base(new CGRect(0, 0, 200, 36))
		{
			content.Frame = Bounds;
			AddSubview(content);
		}
	}
}
