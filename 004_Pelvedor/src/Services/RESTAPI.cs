using System;
using System.Net;
using System.Threading.Tasks;

namespace Pelvedor.Services
{
	/// <summary>
	/// The app's REST calls of its portal.
	/// </summary>
	internal static class RESTAPI
	{
		/// <summary>
		/// Whether the signed-in user has chat messages he has not read (the portal's UnreadMessages); a
		/// failed call is false with its error.
		/// </summary>
		internal static async Task<Status> AreThereUnreadMessages()
		{
			var user = AMBase.ApplicationUser;
			if (user == null || !user.IsLoggedIn)
				return new Status { Error = "No user is signed in" };
			try
			{
				using (var client = new WebClient())
				{
					var answer = await client.DownloadStringTaskAsync(LaunchHelper.PortalUrl + "UnreadMessages?user=" + Uri.EscapeDataString(user.UserName ?? ""));
					return new Status { Val = string.Equals(answer.Trim(), "true", StringComparison.OrdinalIgnoreCase) };
				}
			}
			catch (WebException ex)
			{
				return new Status { Error = ex.Message };
			}
		}
	}
}
