namespace Pelvedor
{
	/// <summary>
	/// Installs the configuration of an item for the work that uses it.
	/// </summary>
	internal static class InstanceHelper
	{
		/// <summary>
		/// The configuration (JSON) for the section of the name (e.g.
		/// "PaymentProvider:Production/Configuration"), kept with the crypto.
		/// </summary>
		internal static ApplicationItemConfiguration InstallConfiguration(string name, string configurationAsString, CoffeeEncryption crypto)
		{
			return new ApplicationItemConfiguration(configurationAsString);
		}
	}
}
