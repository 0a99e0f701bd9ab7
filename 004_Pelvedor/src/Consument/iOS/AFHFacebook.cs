using System;
using System.Net;
using System.Threading.Tasks;
using FacebookModel;
using Pelvedor;
using Pelvedor.Dataconnectors.Facebook;
using Pelvedor.IO;

namespace Consument.iOS
{
	/// <summary>
	/// Facebook calls of the like overlay.
	/// </summary>
	internal static class AFHFacebook
	{
		/// <summary>
		/// Likes the page with the kept Facebook token: (true, the thanks, "") or (false, what went
		/// wrong, "").
		/// </summary>
		internal static Task<Tuple<bool, string, string>> UseFollowGraphAction (FacebookModel.User user)
		{
			return Task.Run (() => {
				var token = PlatformUtilities.GetToken ("FacebookAccessToken");
				if (string.IsNullOrEmpty (token))
					return Tuple.Create (false, "Er is geen Facebook account op dit toestel.", "");
				try {
					using (var client = new WebClient ())
						client.UploadString (FacebookSetup.GraphUrl + user.id + "/likes?access_token=" + Uri.EscapeDataString (token), "");
					return Tuple.Create (true, "Bedankt voor uw like!", "");
				} catch (WebException ex) {
					return Tuple.Create (false, ex.Message, "");
				}
			});
		}
	}
}
