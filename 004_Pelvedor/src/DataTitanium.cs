namespace Pelvedor
{
	/// <summary>
	/// Limits of the files the data layer keeps, from the application's settings.
	/// </summary>
	internal static class DataTitanium
	{
		/// <summary>
		/// The days a kept file stays valid: the application's setting CachedFilesExpireInDays,
		/// else 1.
		/// </summary>
		internal static int CachedFilesExpireInDays
		{
			get
			{
				int days;
				return int.TryParse(ConfigManager.GetValueForKey("CachedFilesExpireInDays"), out days) && days >= 0 ? days : 1;
			}
		}
	}
}
