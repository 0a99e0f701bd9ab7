using System;
using System.Text.RegularExpressions;

namespace Pelvedor.Scripting
{
	/// <summary>
	/// Expands the {Name} placeholders of script values: {Server} and {AppId} give the current
	/// application's server and id, any other name the application setting of that name.
	/// </summary>
	internal static class ProcessStringContext
	{
		/// <summary>
		/// A placeholder: a name in braces.
		/// </summary>
		internal const string Pattern = @"\{(\w+)\}";

		/// <summary>
		/// Passed to ProcessString to drop placeholders that have no value, so that repeated passes
		/// end; without it they are left as they are.
		/// </summary>
		internal const bool Deep = true;

		/// <summary>
		/// Whether the value holds a match of the pattern; a null value holds none.
		/// </summary>
		internal static bool Matches(this string value, string pattern)
		{
			return value != null && Regex.IsMatch(value, pattern);
		}

		/// <summary>
		/// The value with each placeholder replaced by its value.
		/// </summary>
		internal static string ProcessString(this string value, bool deep)
		{
			if (value == null)
				return null;

			return Regex.Replace(value, Pattern, match => {
				var resolved = Resolve(match.Groups[1].Value);
				return resolved ?? (deep ? string.Empty : match.Value);
			});
		}

		static string Resolve(string name)
		{
			var app = ApplicationInfo.Current;
			if (app == null)
				return null;

			if (name.Equals("Server", StringComparison.OrdinalIgnoreCase))
				return app.Server;
			if (name.Equals("AppId", StringComparison.OrdinalIgnoreCase))
				return app.AppId;

			string setting;
			var settings = app.Settings;
			return settings != null && settings.TryGetValue(name, out setting) ? setting : null;
		}
	}
}
