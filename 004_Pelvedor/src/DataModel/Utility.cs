using System;
using Foundation;

namespace Pelvedor.DataModel
{
	/// <summary>
	/// Helpers for showing the counts of a social feed.
	/// </summary>
	internal static class Utility
	{
		/// <summary>
		/// Gives the text key for a count and the count to show with it: thousands and millions
		/// are shown scaled down ("{0}K", "{0}M"), smaller counts as they are ("{0}").
		/// </summary>
		internal static string ClassifyConvert(int value, out int count)
		{
			if (value >= 1000000) {
				count = value / 1000000;
				return "{0}M";
			}
			if (value >= 1000) {
				count = value / 1000;
				return "{0}K";
			}
			count = value;
			return "{0}";
		}

		/// <summary>
		/// The key's text in the app's language, given the values to fill in.
		/// </summary>
		internal static string localize(this string key, params object[] values)
		{
			var text = NSBundle.MainBundle.LocalizedString(key, key);
			return values.Length == 0 ? text : String.Format(text, values);
		}
	}
}
