using System;

namespace Pelvedor
{
	/// <summary>
	/// An item's custom information by key: a value its screen kept on it, else the item's
	/// property of that name; null when it has neither.
	/// </summary>
	internal class CustomInformationCollection
	{
		readonly ApplicationItem item;

		public CustomInformationCollection(ApplicationItem item)
		{
			this.item = item;
		}

		public object this[string key]
		{
			get
			{
				object value;
				if (item.Properties.TryGetValue(key, out value))
					return value;
				return item[key];
			}
			set { item.Properties[key] = value; }
		}

		/// <summary>
		/// Whether the value of the key is true (a bool, or text that reads "true").
		/// </summary>
		/// <summary>
		/// The value of the key as text; null when it has none.
		/// </summary>
		internal string GetString(string key)
		{
			var value = this[key];
			return value == null ? null : value.ToString();
		}

		/// <summary>
		/// The value of the key, as kept.
		/// </summary>
		internal object GetObject(string key)
		{
			return this[key];
		}

		/// <summary>
		/// Keeps the value under the key unless the key has one.
		/// </summary>
		internal void SetIfUnset(string key, object value)
		{
			if (this[key] == null)
				this[key] = value;
		}

		internal bool GetBool(string key)
		{
			var value = this[key];
			bool result;
			return value is bool ? (bool)value : value != null && bool.TryParse(value.ToString(), out result) && result;
		}
	}
}
