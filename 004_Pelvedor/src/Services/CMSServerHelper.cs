using System;
using System.Collections.Generic;
using System.Linq;

namespace Pelvedor.Services
{
	/// <summary>
	/// Addresses and answers of the app's CMS server.
	/// </summary>
	internal static class CMSServerHelper
	{
		/// <summary>
		/// The address of a service module of the app's server: the app's address with the values as its query
		/// (e.g. "m=registration").
		/// </summary>
		internal static string GetServiceUrlFromApplicationUrl(string applicationUrl, Dictionary<string, object> urlData)
		{
			var query = string.Join("&", urlData.Select(d => Uri.EscapeDataString(d.Key) + "=" + Uri.EscapeDataString(Convert.ToString(d.Value))));
			return applicationUrl + (applicationUrl.Contains("?") ? "&" : "?") + query;
		}

		/// <summary>
		/// The value of the answer's property; null when it has none.
		/// </summary>
		internal static object GetPropertyFromResult(Dictionary<string, object> data, string name)
		{
			object value;
			return data != null && data.TryGetValue(name, out value) ? value : null;
		}
	}
}
