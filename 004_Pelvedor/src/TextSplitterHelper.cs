using System.Collections.Generic;

namespace Pelvedor
{
	/// <summary>
	/// Splits long text into parts that fit a limit.
	/// </summary>
	internal static class TextSplitterHelper
	{
		/// <summary>
		/// The text in parts of at most limit characters, in order: 1600 characters at 750 give
		/// 750, 750 and 100.
		/// </summary>
		internal static string[] SplitString(string text, int limit)
		{
			var parts = new List<string>();
			for (var start = 0; start < text.Length; start += limit)
				parts.Add(text.Substring(start, System.Math.Min(limit, text.Length - start)));
			return parts.ToArray();
		}
	}
}
