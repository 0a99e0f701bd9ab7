using System;
using Pelvedor.Services.IOS;

namespace Pelvedor
{
	/// <summary>
	/// The standard texts of the widgets, used where a widget's own text is missing.
	/// </summary>
	internal class StandardLinkingTexts
	{
		internal static string common_viewScanHistory_buttonText
		{
			get { return LocalizedStrings.Instance.GetString("common_viewScanHistory_buttonText"); }
		}

		internal LinkingText checkout_paymentForItemFromStoreInApp { get { return new LinkingText("checkout_paymentForItemFromStoreInApp"); } }
	}
}
