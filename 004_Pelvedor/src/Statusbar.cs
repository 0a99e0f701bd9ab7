namespace Pelvedor
{
	/// <summary>
	/// The device's status bar.
	/// </summary>
	static class Statusbar
	{
		internal static System.nfloat Height { get { return UIKit.UIApplication.SharedApplication.StatusBarFrame.Height; } }
	}
}
