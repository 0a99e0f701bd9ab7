namespace Pelvedor
{
	/// <summary>
	/// The key value of an item (ApplicationItem.KeyValue) that a prompt layout belongs to.
	/// </summary>
	class DWKeyValue
	{
		internal string Value { get; private set; }

		internal static DWKeyValue FromKeyValue(string keyValue)
		{
			return new DWKeyValue { Value = keyValue };
		}

		/// <summary>
		/// The key value of the item (its KeyValue, else its ID).
		/// </summary>
		internal static string ToKeyValue(ApplicationItem item)
		{
			return item == null ? null : item.KeyValue ?? item.ID;
		}
	}
}
