using System.Collections.Generic;

namespace Pelvedor
{
	/// <summary>
	/// Values the screens count while the app runs, by item and name (e.g. the checkout step shown).
	/// </summary>
	internal class StatisticsStore
	{
		readonly Dictionary<string, string> values = new Dictionary<string, string>();

		internal void Write(string itemIdentifier, string name, string value)
		{
			lock (values)
				values[itemIdentifier + "/" + name] = value;
		}

		internal string Read(string itemIdentifier, string name)
		{
			string value;
			lock (values)
				return values.TryGetValue(itemIdentifier + "/" + name, out value) ? value : null;
		}
	}
}
