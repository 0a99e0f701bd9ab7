using UIKit;

namespace Pelvedor
{
	/// <summary>
	/// The colors of the page a widget is shown on, as the theme sets them.
	/// </summary>
	internal static class AMPage
	{
		internal static UIColor AMForegroundColor
		{
			get { return Theme.BackgroundColor; }
		}
	}
}
