namespace Pelvedor
{
	/// <summary>
	/// The content of a campaign (a reward): its fields and the rows it holds.
	/// </summary>
	internal class CampaignCMSListContent : CMSListContent
	{
		/// <summary>
		/// The tags of a campaign whose QR code is assigned to a customer, and the preference
		/// (product type) the customers share.
		/// </summary>
		internal const string CampaignQRCodeAssignTag = "QRCodeAssign";

		internal const string CampaignQRCodeAssignTag2 = "QRCodeAssign2";

		internal const string CampaignSharedPreferenceProductType = "SharedPreferenceProduct";
	}
}
