namespace Pelvedor
{
	/// <summary>
	/// A widget setting kept in the item's property of the name.
	/// </summary>
	class ImplicitBackingStoreAdapter
	{
		internal ImplicitBackingStoreAdapter(string name)
		{
			Name = name;
		}

		internal string Name { get; private set; }

		internal string GetValue(ApplicationItem item)
		{
			return item[Name];
		}

		internal void SetValue(ApplicationItem item, string value)
		{
			item[Name] = value;
		}
	}
}
