namespace Pelvedor
{
	/// <summary>
	/// The ad row of the screen, shown and taken away with the like bar. A device here shows no ads
	/// (see AdService), so there is no row to show or take away.
	/// </summary>
	internal static class AdvertisementHelperIOS
	{
		internal enum ZioAdRowPosition
		{
			None,
			Top,
			Bottom
		}

		internal static void ShowAd(bool animated)
		{
		}

		internal static void RemoveAd(bool animated)
		{
		}
	}
}
