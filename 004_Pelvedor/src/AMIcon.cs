namespace Pelvedor
{
	/// <summary>
	/// The glyphs of the app's icon font, by what they show.
	/// </summary>
	internal static class AMIcon
	{
		internal const string Search = "\ue800";
		internal const string Attendee = "\ue801";
		internal const string Favorites = "\ue802";
		internal const string Chat = "\ue803";
	}
}
