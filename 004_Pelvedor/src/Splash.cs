using System.Collections.Generic;

namespace Pelvedor
{
	/// <summary>
	/// What the app shows while it starts and keeps for the screens that follow: the user's
	/// conversations as the chat overview last listed them.
	/// </summary>
	internal class Splash
	{
		internal static Splash CurrentSplash { get; } = new Splash();

		internal List<CMSListContent> ConversationItems { get; set; } = new List<CMSListContent>();
	}
}
