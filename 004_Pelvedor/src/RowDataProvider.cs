namespace Pelvedor
{
	/// <summary>
	/// Where a row came from: the item of the list that holds it, as a provider whose next one is
	/// the owning widget's.
	/// </summary>
	class RowDataProvider
	{
		readonly ApplicationItem owner;

		internal RowDataProvider(ApplicationItem owner)
		{
			this.owner = owner;
		}

		internal RowDataProvider NextProvider { get { return this; } }

		/// <summary>
		/// The widget (item) that listed the row.
		/// </summary>
		internal RowOwner OwningWidget { get { return new RowOwner(owner); } }
	}
}
