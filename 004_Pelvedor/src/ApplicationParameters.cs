using System;
using System.Collections.Generic;
using System.Globalization;

namespace Pelvedor
{
	/// <summary>
	/// An application's settings read as typed values; a missing or unreadable setting gives the
	/// default.
	/// </summary>
	internal class ApplicationParameters
	{
		readonly Dictionary<string, string> settings;

		internal ApplicationParameters (Dictionary<string, string> settings)
		{
			this.settings = settings ?? new Dictionary<string, string> ();
		}

		string Get (string name)
		{
			string value;
			return settings.TryGetValue (name, out value) ? value : null;
		}

		internal int GetValueAsInt (string name, int defaultValue = 0)
		{
			int value;
			return int.TryParse (Get (name), NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
		}

		internal bool GetValueAsBoolean (string name, bool defaultValue = false)
		{
			bool value;
			return bool.TryParse (Get (name), out value) ? value : defaultValue;
		}

		/// <summary>
		/// The setting's text in the language of the device: the setting named with the language's
		/// code after a dot (e.g. "Twitter.DefaultText.nl") when there is one, else the setting itself.
		/// </summary>
		internal string GetValueAsLocalizedString (string name)
		{
			return Get (name + "." + CultureInfo.CurrentUICulture.TwoLetterISOLanguageName) ?? Get (name);
		}
	}
}
