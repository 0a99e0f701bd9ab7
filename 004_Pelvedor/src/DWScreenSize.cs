using UIKit;

namespace Pelvedor
{
	/// <summary>
	/// The size of the device's screen in points.
	/// </summary>
	static class DWScreenSize
	{
		internal static float UI_SCREEN_WIDTH { get { return (float)UIScreen.MainScreen.Bounds.Width; } }

		internal static float UI_SCREEN_HEIGHT { get { return (float)UIScreen.MainScreen.Bounds.Height; } }
	}
}
