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

		/// <summary>
		/// The name of the data object that holds a data source's tables.
		/// </summary>
		internal const string ROOT_ELEMENT_NAME = "Root";

		/// <summary>
		/// {0}: the web service's name.
		/// </summary>
		internal const string WEBSERVICE_INFO_FAILED_MESSAGE_GENERIC = "The data of {0} could not be fetched.";

		/// <summary>
		/// {0}: the web service's name; {1}: the reason.
		/// </summary>
		internal const string WEBSERVICE_INFO_FAILED_MESSAGE_WITH_REASON = "The data of {0} could not be fetched: {1}";

		/// <summary>
		/// The message of the database error (50000) that the device's store is full.
		/// </summary>
		internal const string DATABASE_FULL_TEXT = "The database is full.";
	}
}
