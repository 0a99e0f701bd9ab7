namespace Consument.iOS
{
	/// <summary>
	/// The app's texts as the user sees them.
	/// </summary>
	internal static class Translation
	{
		/// <summary>
		/// The text with %VERSION% filled in with the first value, when one is given.
		/// </summary>
		internal static string Get (string text, params string[] values)
		{
			if (text == null)
				return null;
			return values != null && values.Length > 0 ? text.Replace ("%VERSION%", values [0]) : text;
		}
	}
}
