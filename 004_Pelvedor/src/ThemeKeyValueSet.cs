using System.Collections.Generic;

namespace Pelvedor
{
	/// <summary>
	/// A named set of theme values.
	/// </summary>
	class ThemeKeyValueSet
	{
		internal ThemeKeyValueSet(string name)
		{
			Name = name;
		}

		internal string Name { get; private set; }

		internal Dictionary<string, string> Values { get; } = new Dictionary<string, string>();

		/// <summary>
		/// The value of the key; null when the set has none.
		/// </summary>
		internal string GetValue(string key)
		{
			string value;
			return key != null && Values.TryGetValue(key, out value) ? value : null;
		}
	}
}
