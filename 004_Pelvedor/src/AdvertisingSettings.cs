namespace Pelvedor
{
	/// <summary>
	/// The ad network the app uses, by its id (see AdService.ProviderMapping); null for none.
	/// </summary>
	class AdvertisingSettings
	{
		internal string Provider { get; set; }
	}
}
