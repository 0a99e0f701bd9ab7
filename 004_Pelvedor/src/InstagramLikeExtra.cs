using System.Net;
using Newtonsoft.Json.Linq;
using Pelvedor.Dataconnectors.Instagram;
using Pelvedor.IO;

namespace Pelvedor
{
	/// <summary>
	/// The likes call of one photo with the token it is made with (the kept one when none is given).
	/// </summary>
	internal class InstagramLikeExtra
	{
		public string AccessToken { get; private set; }

		public string ObjectId { get; private set; }

		public InstagramLikeExtra(string accessToken, string objectId)
		{
			AccessToken = accessToken;
			ObjectId = objectId;
		}

		/// <summary>
		/// The address of the photo's likes, at the API of the setting, with the token.
		/// </summary>
		internal string Url {
			get {
				var url = InstagramSetup.CreateRequest(InstagramSetup.DefaultApiUrl + "media/" + ObjectId + "/likes").Url;
				return string.IsNullOrEmpty(AccessToken) ? url : PlatformUtilities.WithAccessToken(url, AccessToken);
			}
		}

		/// <summary>
		/// Fetches the photo's likes; an answer the API refuses throws.
		/// </summary>
		public InstagramLikeData[] Exec()
		{
			using (var client = new WebClient()) {
				client.Encoding = System.Text.Encoding.UTF8;
				return JObject.Parse(client.DownloadString(Url))["data"].ToObject<InstagramLikeData[]>();
			}
		}
	}
}
