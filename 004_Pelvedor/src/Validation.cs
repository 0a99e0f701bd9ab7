using System.Globalization;

namespace Pelvedor { 
	class Validation
	{

		/// <summary>
		/// A fixed en-US culture keeps number and date parsing independent of the device locale.
		/// </summary>
		static CultureInfo culture = new CultureInfo("en-US");

		readonly string rule;

		internal Validation()
		{
		}

		/// <summary>
		/// rule is "[phone(us)]" (ten digits, an optional leading 1 or +1, separators ( ) - . and
		/// blanks allowed) or "url" (an absolute http or https address).
		/// </summary>
		internal Validation(string rule)
		{
			this.rule = rule;
		}

		/// <summary>
		/// The messages of the rule the value breaks; empty when it passes or the rule is unknown.
		/// </summary>
		internal System.Collections.Generic.List<string> GetErrors(string value)
		{
			var errors = new System.Collections.Generic.List<string>();
			value = (value ?? string.Empty).Trim();
			switch (rule)
			{
				case "[phone(us)]":
					if (!System.Text.RegularExpressions.Regex.IsMatch(value, @"^(\+?1[\s\-.]?)?(\(\d{3}\)|\d{3})[\s\-.]?\d{3}[\s\-.]?\d{4}$"))
						errors.Add("Not a valid US phone number.");
					break;
				case "url":
					System.Uri uri;
					if (!System.Uri.TryCreate(value, System.UriKind.Absolute, out uri) || (uri.Scheme != "http" && uri.Scheme != "https"))
						errors.Add("Not a valid web address.");
					break;
			}
			return errors;
		}

	}
}
