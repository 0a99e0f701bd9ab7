using System;
using UIKit;
using Pelvedor.Services.IOS;

namespace Pelvedor
{
	/// <summary>
	/// Shows short alerts from a text key.
	/// </summary>
	internal static class AlertHelper
	{
		/// <summary>
		/// Shows the text of the key, in the user's language, as an error with an OK button.
		/// </summary>
		internal static void Error(string key)
		{
			new UIAlertView(LocalizedStrings.Instance.GetString("ErrorTitle"), LocalizedStrings.Instance.GetString(key), null, LocalizedStrings.Instance.GetString("Ok"), null).Show();
		}
	}
}
