using System.Collections.Generic;
using System.Linq;

namespace Pelvedor
{
	/// <summary>
	/// The design styling of the app as its theme defines it.
	/// </summary>
	static class DesignStyling
	{
		/// <summary>
		/// The loaded theme's fonts by their style key (e.g. "ListCellDoubleLineMainLabel") and font name; none without a theme.
		/// </summary>
		internal static IEnumerable<KeyValuePair<string, string>> AccessoryFonts
		{
			get { return Theme.IsLoaded ? Theme.Fonts.Pairs.ToList() : new List<KeyValuePair<string, string>>(); }
		}
	}
}
