using UIKit;

namespace Pelvedor.Widgets
{
	/// <summary>
	/// The title of a loyalty card screen in its navigation bar.
	/// </summary>
	internal class CCTitleView : UILabel
	{
		public CCTitleView(string title)
		{
			Text = title;
			TextAlignment = UITextAlignment.Center;
		}
	}
}
