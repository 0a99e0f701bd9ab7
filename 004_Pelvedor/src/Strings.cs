using System.IO;
using System.Text.RegularExpressions;

using Foundation;

namespace Pelvedor
{
	/// <summary>
	/// The runtime's own texts by language, read from the bundle's "&lt;language&gt;.lproj/Localizable.strings".
	/// </summary>
	internal static class Strings
	{
		/// <summary>
		/// The language the runtime's own texts are written in.
		/// </summary>
		internal const string DevelopmentLanguage = "en";

		static readonly Regex line = new Regex ("^\\s*\"((?:[^\"\\\\]|\\\\.)*)\"\\s*=\\s*\"((?:[^\"\\\\]|\\\\.)*)\"\\s*;");

		/// <summary>
		/// The text of the string id in the language; the id itself when the language has no such text.
		/// </summary>
		internal static string GetLocalizedString (string language, string stringId)
		{
			var path = NSBundle.MainBundle.PathForResource ("Localizable", "strings", language + ".lproj");
			if (path == null || !File.Exists (path))
				return stringId;

			foreach (var text in File.ReadAllLines (path)) {
				var match = line.Match (text);
				if (match.Success && Regex.Unescape (match.Groups [1].Value) == stringId)
					return Regex.Unescape (match.Groups [2].Value);
			}
			return stringId;
		}

		/// <summary>
		/// The texts the comments widget shows, in the user's language.
		/// </summary>
		internal static string WidgetCommentsPostedTitle => Services.IOS.LocalizedStrings.Instance.GetString ("WidgetCommentsPostedTitle");

		internal static string UINoThanks => Services.IOS.LocalizedStrings.Instance.GetString ("UINoThanks");

		internal static string UIYes => Services.IOS.LocalizedStrings.Instance.GetString ("Yes");

		internal static string UIForm => Services.IOS.LocalizedStrings.Instance.GetString ("UIForm");

		internal static string UIFormValidationRequired => Services.IOS.LocalizedStrings.Instance.GetString ("InvalidParameterMessage");
	}
}
