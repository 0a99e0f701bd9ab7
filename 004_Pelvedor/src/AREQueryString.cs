using System;

namespace Pelvedor
{
	/// <summary>
	/// Reads the app's own parameters out of a web address.
	/// </summary>
	internal static class AREQueryString
	{
		internal const string AppMainParameter = "appmain";

		/// <summary>
		/// Whether the address asks to be shown under the menu's own recognizer (it carries an
		/// appmain parameter), apart from the pages opened while browsing.
		/// </summary>
		internal static bool UseAppMainIndentifier(string url)
		{
			if (string.IsNullOrEmpty(url))
				return false;
			var query = url.IndexOf('?');
			if (query < 0)
				return false;
			foreach (var part in url.Substring(query + 1).Split('&', '#'))
			{
				var name = part.Split('=')[0];
				if (string.Equals(name, AppMainParameter, StringComparison.OrdinalIgnoreCase))
					return true;
			}
			return false;
		}
	}
}
