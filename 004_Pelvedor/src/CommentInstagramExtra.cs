using System.Net;
using Newtonsoft.Json.Linq;
using Pelvedor.Dataconnectors.Instagram;

namespace Pelvedor
{
	/// <summary>
	/// The comments call of one photo, with the kept token.
	/// </summary>
	internal class CommentInstagramExtra
	{
		public string ObjectId { get; private set; }

		public CommentInstagramExtra(string objectId)
		{
			ObjectId = objectId;
		}

		/// <summary>
		/// Fetches the photo's comments; an answer the API refuses throws.
		/// </summary>
		public Caption[] Exec()
		{
			using (var client = new WebClient()) {
				client.Encoding = System.Text.Encoding.UTF8;
				var url = InstagramSetup.CreateRequest(InstagramSetup.DefaultApiUrl + "media/" + ObjectId + "/comments").Url;
				return JObject.Parse(client.DownloadString(url))["data"].ToObject<Caption[]>();
			}
		}
	}
}
