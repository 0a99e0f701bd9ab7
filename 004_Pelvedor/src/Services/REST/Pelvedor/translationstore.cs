namespace Pelvedor.Services.REST.Pelvedor
{
	/// <summary>
	/// The translationstore table of an update package: the translation of an application.
	/// </summary>
	internal static class translationstore
	{
		/// <summary>
		/// The column that holds the translation text.
		/// </summary>
		internal const string translation = "translation";

		/// <summary>
		/// The column that holds the TranslationFlags name of the translation.
		/// </summary>
		internal const string translationFlags = "translationFlags";
	}
}
