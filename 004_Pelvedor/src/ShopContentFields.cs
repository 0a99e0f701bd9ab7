namespace Pelvedor
{
	/// <summary>
	/// The shop fields of a content row: the id of the customer or product it stands for (its
	/// ShopId, else its Id).
	/// </summary>
	internal class ShopContentFields
	{
		readonly CMSListContent content;

		internal ShopContentFields(CMSListContent content)
		{
			this.content = content;
		}

		internal string ShopId { get { return (content["ShopId"] ?? content["Id"])?.ToString(); } }
	}
}
