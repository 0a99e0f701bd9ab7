namespace Pelvedor
{
	/// <summary>
	/// The apps the runtime knows and where a scanned code goes in them.
	/// </summary>
	internal static class AppFactory
	{
		/// <summary>
		/// The app of the id ("" is the app loaded): the page its scanned codes open ("QRScanPage" setting)
		/// and the field they go in ("QRScanField", default "qr-data"); null when it names no such page.
		/// </summary>
		internal static ScanAppInfo GetAppInfo(string appId)
		{
			var settings = Stories.CurrentStory()?.Settings;
			string page, field;
			if (settings == null || !settings.TryGetValue("QRScanPage", out page) || string.IsNullOrEmpty(page))
				return null;
			return new ScanAppInfo
			{
				PageTag = page,
				ScanField = settings.TryGetValue("QRScanField", out field) && !string.IsNullOrEmpty(field) ? field : "qr-data"
			};
		}
	}
}
