using UIKit;

namespace Pelvedor
{
	/// <summary>
	/// The app's fonts a cell falls back to when the theme gives none.
	/// </summary>
	static class ApplyFontContext
	{
		internal static UIFont SmallSemiBold { get { return UIFont.BoldSystemFontOfSize(12); } }
	}
}
