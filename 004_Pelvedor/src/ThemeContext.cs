using System;
using System.Collections.Generic;
using System.Linq;

namespace Pelvedor
{
	/// <summary>
	/// The theme's named sets of values (e.g. the "font" and "fontsize" of a label by its field
	/// name) the screens style their views with.
	/// </summary>
	class ThemeContext
	{
		static readonly ThemeContext current = new ThemeContext();

		internal static ThemeContext Current
		{
			get { return current; }
		}

		readonly List<ThemeKeyValueSet> keys = new List<ThemeKeyValueSet>();

		internal List<ThemeKeyValueSet> Keys
		{
			get { return keys; }
		}

		/// <summary>
		/// The set of the keys whose name is the name (without regard to case); null when none is.
		/// </summary>
		internal static ThemeKeyValueSet FindKeyValueSetMatchingNames(IEnumerable<ThemeKeyValueSet> keys, string name)
		{
			return keys == null ? null : keys.FirstOrDefault(k => string.Equals(k.Name, name, StringComparison.OrdinalIgnoreCase));
		}
	}
}
