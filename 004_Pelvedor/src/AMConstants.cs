namespace Pelvedor
{
	internal static class AMConstants
	{
		/// <summary>
		/// The menu (ParentMenu) the reward campaigns are listed under.
		/// </summary>
		internal const string RewardCampaignMenu = "RewardCampaigns";
	}
}
