namespace Pelvedor
{
	/// <summary>
	/// Names of the tables of the data sets the web calls return.
	/// </summary>
	internal static class WXConstants
	{
		internal const string DATATABLE_ENTITY_PURCHASE = "Purchase";

		/// <summary>
		/// The folder beside the program that holds the app's own images.
		/// </summary>
		internal const string IMG_FOLDERNAME = "Images";

		internal const string DATATABLE_ENTITY_CAMPAIGN = "Campaign";

		internal const string DATATABLE_ENTITY_CAMPAIGNSTOCK = "CampaignStock";

		internal const string DATATABLE_ENTITY_AVAILABLESTOCKITEM = "AvailableStockItem";
	}
}
