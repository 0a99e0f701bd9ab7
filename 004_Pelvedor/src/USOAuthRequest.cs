using System;
using System.Net;
using System.Text;

namespace Pelvedor
{
	/// <summary>
	/// A request to the UStream API, whose key travels in the address.
	/// </summary>
	class USOAuthRequest : WebClient
	{
		/// <summary>
		/// The answer as text; null when the API could not be reached or refused.
		/// </summary>
		internal string GetData (string url)
		{
			Encoding = Encoding.UTF8;
			try {
				return DownloadString (url);
			} catch (WebException ex) {
				Log.Error (LogClass.Content, "UStream request failed: " + ex.Message);
				return null;
			}
		}
	}
}
