namespace Pelvedor
{
	/// <summary>
	/// The app's own texts of its fixed screens (the share screen).
	/// </summary>
	static class AppText
	{
		internal const string DeelHeaderText = "Deel deze app met je vrienden";
		internal const string DeelSollevanText = "Vind je deze app leuk? Vertel het verder via Twitter, Facebook of e-mail, of geef hem een waardering in de App Store.";
		internal const string DeelNavigationBarTitleText = "Delen";
		internal const string DeelTwitterTitleText = "Twitter";
		internal const string DeelFacebookTitleText = "Facebook";
		internal const string DeelStoreTitleText = "App Store";
		internal const string DeelMailTitleText = "E-mail";
		internal const string DeelMailFailTitle = "Geen e-mail";
		internal const string DeelMailFailMessage = "Er is geen e-mailaccount ingesteld op dit toestel.";
		internal const string DeelMailFailButton = "OK";
	}
}
