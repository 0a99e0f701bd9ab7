namespace Pelvedor.Text
{
	/// <summary>
	/// Small text parsing helpers for names and scripts.
	/// </summary>
	static class TextProcessor
	{
		/// <summary>
		/// Splits the bracketed part at the end of a name into a field and its data, e.g.
		/// "delete[id=5]" gives "id" and "5", "open[id]" gives "id" and null. A name that does not
		/// end in brackets gives null for both.
		/// </summary>
		internal static void GetLastBracket(string text, out string field, out string data)
		{
			field = null;
			data = null;
			if (string.IsNullOrEmpty(text) || !text.EndsWith("]"))
				return;
			int open = text.LastIndexOf('[');
			if (open < 0)
				return;
			var inside = text.Substring(open + 1, text.Length - open - 2);
			int split = inside.IndexOfAny(new[] { '=', ':' });
			if (split < 0)
			{
				field = inside.Trim();
				return;
			}
			field = inside.Substring(0, split).Trim();
			data = inside.Substring(split + 1).Trim();
		}
	}
}
