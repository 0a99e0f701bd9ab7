using System.Text.RegularExpressions;

namespace Pelvedor
{
	static class UrlHelper
	{
		/// <summary>
		/// The address as a readable path: lower case, a run of spaces or other signs as one '-',
		/// its '/' kept ("/My App/Chatter Item" gives "/my-app/chatter-item").
		/// </summary>
		internal static string ToFriendlySlug(string url)
		{
			if (string.IsNullOrEmpty(url))
				return url;
			var slug = Regex.Replace(url.ToLowerInvariant(), @"[^a-z0-9/_]+", "-");
			return Regex.Replace(slug, @"-*/-*", "/").Trim('-');
		}
	}
}
