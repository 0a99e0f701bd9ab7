using Pelvedor.IO;

namespace Pelvedor.Dataconnectors.Instagram
{
	/// <summary>
	/// Where the Instagram connector reads from and how its calls carry the user's token.
	/// </summary>
	internal static class InstagramSetup
	{
		/// <summary>
		/// The Instagram API the connector's addresses are written against; the setting
		/// PELVEDOR_INSTAGRAM_URL points it elsewhere, e.g. at this machine.
		/// </summary>
		internal const string DefaultApiUrl = "https://api.instagram.com/v1/";

		internal static string ApiUrl {
			get { return System.Environment.GetEnvironmentVariable("PELVEDOR_INSTAGRAM_URL") ?? DefaultApiUrl; }
		}

		/// <summary>
		/// A request of the address, at the API of the setting, with the kept token as its
		/// access_token.
		/// </summary>
		internal static NetworkRequest CreateRequest(string url)
		{
			var address = url.StartsWith(DefaultApiUrl) ? ApiUrl + url.Substring(DefaultApiUrl.Length) : url;
			address = PlatformUtilities.WithAccessToken(address, PlatformUtilities.GetToken("InstagramAccessToken"));
			return new NetworkRequest(address, string.Format("instagram_{0:x8}.json", address.GetHashCode()));
		}
	}
}
