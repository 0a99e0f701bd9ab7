namespace Pelvedor
{
	/// <summary>
	/// Whether the next page opened is the language choice, so the chosen language is applied
	/// when it closes.
	/// </summary>
	internal static class LocaleCoupler
	{
		internal static bool LocaleSelect { get; set; }
	}
}
