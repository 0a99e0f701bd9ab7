namespace Pelvedor
{
	/// <summary>
	/// The content of a campaign (a reward): its fields and the rows it holds.
	/// </summary>
	internal class CampaignCMSListContent : CMSListContent
	{
	}
}
