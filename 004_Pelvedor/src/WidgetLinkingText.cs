using System;
using Pelvedor.Services.IOS;

namespace Pelvedor
{
	/// <summary>
	/// Texts the widgets share, in the user's language.
	/// </summary>
	internal static class WidgetLinkingText
	{
		internal static string common_messageTitle
		{
			get { return LocalizedStrings.Instance.GetString("common_messageTitle"); }
		}

		internal static string common_guestMessage
		{
			get { return LocalizedStrings.Instance.GetString("common_guestMessage"); }
		}

		internal static string qr_viewHistory_buttonText
		{
			get { return LocalizedStrings.Instance.GetString("qr_viewHistory_buttonText"); }
		}
	
		internal static string checkout_buttonText
		{
			get { return LocalizedStrings.Instance.GetString("checkout_buttonText"); }
		}
}
}
