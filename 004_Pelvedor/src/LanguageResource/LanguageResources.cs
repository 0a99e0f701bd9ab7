using System.Globalization;

namespace Pelvedor.LanguageResource
{
	/// <summary>
	/// The language resources of the runtime.
	/// </summary>
	internal static class LanguageResources
	{
		/// <summary>
		/// The language the runtime's own texts are shown in.
		/// </summary>
		internal static class Localizable
		{
			/// <summary>
			/// The two letter code of the device language, e.g. "nl".
			/// </summary>
			internal static string Language
			{
				get { return CultureInfo.CurrentUICulture.TwoLetterISOLanguageName; }
			}
		}
	}
}
