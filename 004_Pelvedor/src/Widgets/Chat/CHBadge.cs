using System;

namespace Pelvedor.Widgets.Chat
{
	/// <summary>
	/// The round badge with the number of unread chat messages on the chat tab.
	/// </summary>
	class CHBadge : DWLabel
	{
	}
}
