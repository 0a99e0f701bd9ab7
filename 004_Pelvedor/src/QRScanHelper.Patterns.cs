using System.Text.RegularExpressions;

namespace Pelvedor
{
	internal static partial class QRScanHelper
	{
		static QRScanHelper()
		{
			UrlRegex = new Regex(@"^(https?|ftp)://\S+$", RegexOptions.IgnoreCase);
			// Group 2 is the number, with or without its "tel:".
			PhoneRegex = new Regex(@"^(tel:)?(\+?[0-9]{7,13})$", RegexOptions.IgnoreCase);
		}

		/// <summary>
		/// The item a scanned code launches: the app's "QRLaunchTag" setting; null when it has none.
		/// </summary>
		static string AppLaunchTag
		{
			get
			{
				string tag;
				var settings = Stories.CurrentStory()?.Settings;
				return settings != null && settings.TryGetValue("QRLaunchTag", out tag) ? tag : null;
			}
		}

		/// <summary>
		/// Matches a phone link ("tel:" and the number).
		/// </summary>
		static Match TestUrl(string value)
		{
			return Regex.Match(value, @"^tel:(\+?[0-9]+)$", RegexOptions.IgnoreCase);
		}
	}
}
