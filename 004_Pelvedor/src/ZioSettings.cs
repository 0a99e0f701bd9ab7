namespace Pelvedor
{
	/// <summary>
	/// How the app's screen is laid out around its content: the ad row (its place and height) and
	/// whether the tab bar shows at start. No ad row shows on this device (position None, height 0).
	/// </summary>
	internal class ZioSettings
	{
		internal AdvertisementHelperIOS.ZioAdRowPosition AdRowPosition { get; set; } = AdvertisementHelperIOS.ZioAdRowPosition.None;

		internal float AdRowHeight { get; set; }

		internal bool IsTabBarVisibleOnAppStart { get; set; }
	}
}
