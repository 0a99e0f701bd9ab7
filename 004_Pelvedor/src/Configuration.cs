namespace Pelvedor
{
	/// <summary>
	/// The device's settings that calls to the backend carry.
	/// </summary>
	internal static class Configuration
	{
		/// <summary>
		/// The language of the device's user interface (two letters, e.g. "en").
		/// </summary>
		internal static string language
		{
			get { return System.Globalization.CultureInfo.CurrentUICulture.TwoLetterISOLanguageName; }
		}
	}
}
