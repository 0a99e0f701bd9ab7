using System;

namespace Pelvedor
{
	/// <summary>
	/// Tells a web page that the app watches its visit or exit, through a flag in its address.
	/// </summary>
	internal static class WebViewFlag
	{
		internal const string Flag = "amflag=1";

		/// <summary>
		/// Adds the flag to the item's address once; an item without an address is left alone.
		/// </summary>
		internal static void InjectFlagToURL(WebViewItem item)
		{
			if (item == null || string.IsNullOrEmpty(item.URL) || item.URL.Contains(Flag))
				return;
			var fragment = item.URL.IndexOf('#');
			var address = fragment < 0 ? item.URL : item.URL.Substring(0, fragment);
			var rest = fragment < 0 ? "" : item.URL.Substring(fragment);
			item.URL = address + (address.Contains("?") ? "&" : "?") + Flag + rest;
		}
	}
}
