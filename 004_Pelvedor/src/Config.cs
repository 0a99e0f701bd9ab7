using UIKit;

namespace Pelvedor
{
	/// <summary>
	/// App-wide look settings.
	/// </summary>
	static class Config
	{
		/// <summary>
		/// Views without a colour of their own are clear, so the screen background shows through.
		/// </summary>
		internal static readonly UIColor BACKGROUND_COLOR = UIColor.Clear;

		/// <summary>
		/// Text in the navigation bar is white unless a style sets another colour.
		/// </summary>
		internal static readonly UIColor NAVIGATIONBAR_TEXTCOLOR = UIColor.White;
	}
}
