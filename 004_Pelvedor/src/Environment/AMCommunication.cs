namespace Environment
{
	/// <summary>
	/// The texts the loyalty card screens show.
	/// </summary>
	internal static class AMCommunication
	{
		internal static class Resources
		{
			internal static string Agree => "Agree";
			internal static string Cancel => "Cancel";
			internal static string CCDeductText => "Deduct";
			internal static string CCEntryLevelChange => "Your card level changed";
			internal static string CCInsufficientPointsText => "You do not have enough points for this reward.";
			internal static string CCInsufficientPointsTitle => "Not enough points";
			internal static string CCNoHistory => "No history yet";
			internal static string CCNoPointsText => "There are no points to deduct.";
			internal static string CCNoPointsTitle => "No points";
			internal static string CCRedeemCampaignText => "Do you want to redeem this reward?";
			internal static string CCRedeemCampaignTitle => "Redeem";
			internal static string CCRedeemText => "Redeem";
			internal static string CCReducedPoints => "Points deducted: ";
			internal static string CCSelfCheckIn => "Check in";
			internal static string EmployeeText => "Employee";
			internal static string CCTransactionDetails => "Card type: #cc_type#\nPoints: #s_amount#";
			internal static string CCSelfRewardConfirmationText => "Show this code at the counter.";
			internal static string CCUpdateOptinSuccess => "Your preferences are saved.";
			internal static string LocalSaveAllLocation => "Saved for all locations";
			internal static string LocalSaveLocationSpecific => "Saved for this location";
			internal static string NameText => "Name";
			internal static string No => "No";
			internal static string NoticeFetchUserInfo => "The customer could not be fetched.";
			internal static string NoticeFetchUserRewardInfo => "The rewards could not be fetched.";
			internal static string NoticeText => "Notice";
			internal static string Ok => "OK";
			internal static string ProductRoyaltyPoint => "Points";
			internal static string RewardHistory => "History";
			internal static string RewardRedeemQRText => "Redeem code";
			internal static string RewardValue => "Value";
			internal static string SendPushMessageText => "Send message";
			internal static string Success => "Success";
			internal static string UnderstoodText => "Understood";
			internal static string UpdateViewTitle => "Update";
		}
	}
}
