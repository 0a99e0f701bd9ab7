using System;
using Foundation;

namespace Pelvedor
{
	/// <summary>
	/// Texts the widgets share, in the user's language.
	/// </summary>
	internal static class WidgetLinkingText
	{
		internal static string common_messageTitle
		{
			get { return NSBundle.MainBundle.LocalizedString("common_messageTitle", "Message"); }
		}

		internal static string common_guestMessage
		{
			get { return NSBundle.MainBundle.LocalizedString("common_guestMessage", "Please log in to see your messages."); }
		}
	}
}
