namespace Pelvedor
{
	/// <summary>
	/// The configuration of the module an item's widget belongs to, made for the item.
	/// </summary>
	class ModuleConfiguration
	{
		internal ModuleConfiguration(ApplicationItem item)
		{
			Item = item;
		}

		/// <summary>
		/// The item the configuration is made for.
		/// </summary>
		internal ApplicationItem Item { get; private set; }

		/// <summary>
		/// The order the item's list is asked in ("Field Order"), its SortField; null when it names none.
		/// </summary>
		internal string SortField
		{
			get { return Item["SortField"]; }
		}

		/// <summary>
		/// The configuration of the item's module: a Salesforce widget's is its connection; an item
		/// that a widget made under its own item (one without a widget) shares its parent's.
		/// </summary>
		internal static ModuleConfiguration For(ApplicationItem item)
		{
			if (item.Widget == null && item.Parent != null)
				return item.Parent.ModuleConfiguration;
			if (item.Widget == "Salesforce Chatter")
				return new SFCModuleConfiguration(item);
			if (item.Widget != null && item.Widget.StartsWith("Salesforce", System.StringComparison.Ordinal))
				return new SFModuleConfiguration(item);
			return new ModuleConfiguration(item);
		}
	}
}
