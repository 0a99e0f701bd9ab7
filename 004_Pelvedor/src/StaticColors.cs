using UIKit;

namespace Pelvedor
{
	/// <summary>
	/// Colours that do not change with the theme.
	/// </summary>
	static class StaticColors
	{
		/// <summary>
		/// The colour behind every background: white, as the window has it.
		/// </summary>
		internal static UIColor TrueBackgroundColor { get { return UIColor.White; } }
	}
}
