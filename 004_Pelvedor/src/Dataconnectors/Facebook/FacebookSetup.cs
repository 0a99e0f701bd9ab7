using System;
using Pelvedor.IO;

namespace Pelvedor.Dataconnectors.Facebook
{
	/// <summary>
	/// Where the Facebook connectors read from and how their calls carry the user's token.
	/// </summary>
	internal static class FacebookSetup
	{
		/// <summary>
		/// The Graph API; the setting PELVEDOR_FACEBOOK_URL points it elsewhere, e.g. at this machine.
		/// </summary>
		internal const string DefaultGraphUrl = "https://graph.facebook.com/";

		internal static string GraphUrl
		{
			get { return System.Environment.GetEnvironmentVariable("PELVEDOR_FACEBOOK_URL") ?? DefaultGraphUrl; }
		}

		/// <summary>
		/// A request of the address with the stored token as its access_token (an access_token it
		/// already has is replaced).
		/// </summary>
		internal static NetworkRequest CreateFacebookRequest(string url)
		{
			var address = PlatformUtilities.WithAccessToken(url, PlatformUtilities.GetToken("FacebookAccessToken"));
			return new NetworkRequest(address, string.Format("facebook_{0:x8}.json", address.GetHashCode()));
		}
	}
}
