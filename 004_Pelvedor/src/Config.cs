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
	}
}
