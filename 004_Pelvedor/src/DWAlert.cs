using Pelvedor.Services.IOS;

namespace Pelvedor
{
	/// <summary>
	/// Shows the plain alerts of a screen: a message with OK, or the message for a failed call.
	/// </summary>
	internal static class DWAlert
	{
		internal static void ShowOKAlert(string title, string message)
		{
			new DWAlertView(title, message, null).Show();
		}

		/// <summary>
		/// An answer with a status code of 400 or above, or none at all, shows the failed-call text.
		/// </summary>
		internal static void CheckStatusCodeAndShowAlertOnError(Services.ExternalWebCallResult response)
		{
			if (response == null || response.StatusCode == 0 || response.StatusCode >= 400)
				ShowOKAlert(null, LocalizedStrings.BT("AssertionFailedWebservice"));
		}
	}
}
