namespace Pelvedor
{
	/// <summary>
	/// What a data source attached to an item is to it.
	/// </summary>
	enum ClaimType
	{
		DataSource,
		DetailDataSource,
		PlayList,
		PlayListItem
	}
}
