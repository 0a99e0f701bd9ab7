namespace Pelvedor
{
	/// <summary>
	/// The device's language and region.
	/// </summary>
	static class Locale
	{
		internal static string Current { get { return System.Globalization.CultureInfo.CurrentCulture.Name; } }
	}
}
