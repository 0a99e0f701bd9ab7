/*
 * Loads paged JSON from Instagram. Setting AccessToken rebuilds the network request from its URL.
 * A fetch refused with HTTP 400 or 401 becomes an Instagram authentication failure, which asks the
 * user for a token and, if granted, fetches again through DoUpdate.
 */
using System;
using System.Threading.Tasks;
using Pelvedor.Dataconnectors;
using Pelvedor.Dataconnectors.Instagram;
using Pelvedor.DataModel;
using Pelvedor.IO;
using Pelvedor.IoC;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Pelvedor
{
	internal class InstagramDataSource<T> : BasePagingDataSource<T, string>
	{
		/// <summary>
		/// Kept only after a request exists; while it is null, UpdateRequestWithAccessToken leaves
		/// the request alone.
		/// </summary>
		InstagramAccess accessToken;

		public InstagramAccess AccessToken 
		{
			// Write-only: a value given before SetNewRequest is dropped, not stored for later.
			set
			{
				if(request != null)
				{
					accessToken = value;
					UpdateRequestWithAccessToken();
				}
			}
		}

		/// <summary>
		/// Replaces the request with one InstagramSetup builds for the same URL, once both a token
		/// and a request exist.
		/// </summary>
		void UpdateRequestWithAccessToken()
		{
			if(accessToken != null && request != null)
			{
				NetworkRequest newRequest = InstagramSetup.CreateRequest(request.Url); 
				request = newRequest;
			}
		}
	
		/// <summary>
		/// Awaits any PrepareJsonData work, rebuilds the request, then lets the base update fetch.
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
			if(ex is DataConnectorAuthenticationNeededException) {
				DataConnectorAuthenticationNeededException e = (DataConnectorAuthenticationNeededException) ex; 
				// An authentication failure for any other network is neither retried nor passed on
				// to the base handler, so HasMoreData is not recomputed for it.
				if(e.Network.Equals (Network.Instagram)) {
					PlatformUtilities.RequestInstagramToken ((hasToken) => {
						hasToken.Log("InstagramDataSource", "token returned from user authentication request");
						if(hasToken)
							this.DoUpdate();
					});
				}
			} else {
				base.UpdateFailedHandler (ex, request);
			}
		}

		/// <summary>
		/// A fetch that Instagram refuses for want of a valid token (HTTP 400 or 401) is an
		/// authentication failure: the device's account is asked for one (UpdateFailedHandler).
		/// </summary>
		protected override void GetDataErrorHandler (object ex)
		{
			var web = ex as System.Net.WebException;
			var response = web == null ? null : web.Response as System.Net.HttpWebResponse;
			if (response != null && (response.StatusCode == System.Net.HttpStatusCode.BadRequest || response.StatusCode == System.Net.HttpStatusCode.Unauthorized)) {
				UpdateFailedHandler (new DataConnectorAuthenticationNeededException (Network.Instagram, web.Message, web), request);
				return;
			}
			base.GetDataErrorHandler (ex);
		}
	}
}
