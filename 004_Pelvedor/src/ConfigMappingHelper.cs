using UIKit;

namespace Pelvedor
{
	/// <summary>
	/// Maps sizes of the design (made for a 768-point wide iPad screen) onto this device's screen.
	/// </summary>
	internal static class ConfigMappingHelper
	{
		/// <summary>
		/// The design width on this device's screen: 768 is the screen's own width.
		/// </summary>
		internal static double getWidth(double designWidth)
		{
			return designWidth * (double)UIScreen.MainScreen.Bounds.Width / 768;
		}
	}
}
