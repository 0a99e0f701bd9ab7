namespace Pelvedor
{
	/// <summary>
	/// The widget that listed a row: the address of its data source (the portal's address of the
	/// item's first data source).
	/// </summary>
	class RowOwner
	{
		readonly ApplicationItem item;

		internal RowOwner(ApplicationItem item)
		{
			this.item = item;
		}

		internal string DataSource
		{
			get
			{
				var source = item == null || item.DataSources == null || item.DataSources.Count == 0 ? null : item.DataSources[0];
				return LaunchHelper.PortalUrl + (source == null ? string.Empty : source["Url"]);
			}
		}
	}
}
