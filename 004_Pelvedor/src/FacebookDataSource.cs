/*
 * Loads paged JSON from Facebook. Before each fetch the network request is rebuilt from its URL
 * once a Facebook access token is stored. A fetch refused with HTTP 400 or 401 becomes an
 * authentication failure. That failure asks the user for a token and, once one is granted, fetches
 * again with DoUpdate.
 */
using System;
using System.Threading.Tasks;
using Pelvedor.Dataconnectors.Facebook;
using Pelvedor.DataModel;
using Pelvedor.IO;
using Pelvedor.IoC;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Pelvedor
{
	internal class FacebookDataSource<T> : BasePagingDataSource<T, string>
	{
		/// <summary>
		/// Nothing changes when no token is stored or no request has been set; otherwise the
		/// request is replaced by one FacebookSetup builds for the same URL.
		/// </summary>
		void UpdateRequestWithAccessToken()
		{
			string facebookToken = PlatformUtilities.GetToken("FacebookAccessToken");
			if (!string.IsNullOrEmpty(facebookToken) && request != null)
			{
				NetworkRequest newRequest = FacebookSetup.CreateFacebookRequest(request.Url);
				request = newRequest;
			} 
		}
	
		/// <summary>
		/// The PrepareJsonData work, if any, is awaited before the request is rebuilt, and only
		/// then does the base update run GetNextPage and fetch.
		/// </summary>
		public override async void Update(bool forceRefresh = false)
		{ // Update data
			Task task = PrepareJsonData(forceRefresh);
			if (task != null)
				await task;
			UpdateRequestWithAccessToken();
			base.Update(forceRefresh);
		}

		protected override void UpdateFailedHandler (Object ex, IDataRequest request)
		{
			// The request is rebuilt even here, so the fetch that DoUpdate starts uses the current
			// token.
			UpdateRequestWithAccessToken ();
			if(ex is DataConnectorAuthenticationNeededException) {
				PlatformUtilities.RequestFacebookToken ((hasToken) => {
					hasToken.Log("FacebookDataSource", "token returned from user authentication request");
					// When no token is granted nothing more happens, and the base failure
					// handling, which recomputes HasMoreData, is skipped.
					if(hasToken) {
						this.DoUpdate();
					}
				});
			} else {
				base.UpdateFailedHandler (ex, request);
			}
		}

		/// <summary>
		/// A fetch that Facebook refuses for want of a valid token (HTTP 400 or 401) is an
		/// authentication failure: the device's account is asked for one (UpdateFailedHandler).
		/// </summary>
		protected override void GetDataErrorHandler (object ex)
		{
			var web = ex as System.Net.WebException;
			var response = web == null ? null : web.Response as System.Net.HttpWebResponse;
			if (response != null && (response.StatusCode == System.Net.HttpStatusCode.BadRequest || response.StatusCode == System.Net.HttpStatusCode.Unauthorized)) {
				UpdateFailedHandler (new DataConnectorAuthenticationNeededException (Dataconnectors.Network.Facebook, web.Message, web), request);
				return;
			}
			base.GetDataErrorHandler (ex);
		}
	}
}
