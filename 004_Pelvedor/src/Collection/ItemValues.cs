using System;
using System.Globalization;

namespace Pelvedor.Collection
{
	/// <summary>
	/// An item's values, each taken from the item or else from the nearest parent that has it.
	/// </summary>
	class ItemValues
	{
		readonly ApplicationItem item;

		internal ItemValues(ApplicationItem item)
		{
			this.item = item;
		}

		/// <summary>
		/// The value of the key as T; the default when no item up the tree has it or it is not a T.
		/// </summary>
		internal T GetValue<T>(string key, T defaultValue = default(T))
		{
			for (var current = item; current != null; current = current.Parent) {
				var text = current[key];
				if (string.IsNullOrEmpty(text))
					continue;
				try {
					return (T)Convert.ChangeType(text, typeof(T), CultureInfo.InvariantCulture);
				} catch (FormatException) {
					return defaultValue;
				}
			}
			return defaultValue;
		}
	}
}
