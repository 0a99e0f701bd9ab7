namespace Pelvedor
{
	/// <summary>
	/// The bundle's image files that screens draw as they are (frames, logos).
	/// </summary>
	internal static class StaticImages
	{
		internal const string caltafenKader2 = "Kaders/caltafen_kader2.png";
		internal const string caltafenKader3 = "Kaders/caltafen_kader3.png";
		internal const string caltafenKader4 = "Kaders/caltafen_kader4.png";
		internal const string caltafenKader5 = "Kaders/caltafen_kader5.png";
		internal const string caltafenKader6 = "Kaders/caltafen_kader6.png";
		internal const string caltafenKader7 = "Kaders/caltafen_kader7.png";
		internal const string caltafenKader8 = "Kaders/caltafen_kader8.png";
		internal const string caltafenKader9 = "Kaders/caltafen_kader9.png";
		internal const string caltafenKader10 = "Kaders/caltafen_kader10.png";
		internal const string caltafenKader11 = "Kaders/caltafen_kader11.png";
		internal const string caltafenKader12 = "Kaders/caltafen_kader12.png";
		internal const string caltafenKader13 = "Kaders/caltafen_kader13.png";
		internal const string twitterLogoImage = "Images/twitter_logo.png";
		internal const string accountlijn = "Images/account_lijn.png";
		internal const string accountbom = "Images/account_bom.png";
	}
}
