using System;
using System.Globalization;

namespace Pelvedor
{
	/// <summary>
	/// Reads a text's place and size ("x", "y", "w", "h") from its template's properties.
	/// </summary>
	internal static class PropReader
	{
		internal static nfloat GetX(TextTemplate template, nfloat fallback)
		{
			return Get(template, "x", fallback);
		}

		internal static nfloat GetY(TextTemplate template, nfloat fallback)
		{
			return Get(template, "y", fallback);
		}

		internal static nfloat GetW(TextTemplate template, nfloat fallback)
		{
			return Get(template, "w", fallback);
		}

		internal static nfloat GetH(TextTemplate template, nfloat fallback)
		{
			return Get(template, "h", fallback);
		}

		static nfloat Get(TextTemplate template, string name, nfloat fallback)
		{
			string text;
			double value;
			if (template == null || !template.Properties.TryGetValue(name, out text)
				|| !double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value))
				return fallback;
			return (nfloat)value;
		}
	}
}
