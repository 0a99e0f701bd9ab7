namespace Pelvedor.Collection
{
	static class ItemValuesExtensions
	{
		/// <summary>
		/// The item's values, coalesced with its parents'; an empty set for no item.
		/// </summary>
		internal static ItemValues Coalesce(this ApplicationItem item)
		{
			return new ItemValues(item);
		}
	}
}
