using System;
using UIKit;

using Pelvedor.Services.IOS;

namespace Pelvedor
{
	/// <summary>
	/// Alerts that ask the user a question.
	/// </summary>
	internal static class Alert
	{
		/// <summary>
		/// Asks the question with OK and Cancel: onOk or onCancel (either may be null) gets the alert
		/// when its button is tapped.
		/// </summary>
		internal static void ShowQuestion(string title, string message, Action<UIAlertView> onOk, Action<UIAlertView> onCancel)
		{
			var alert = new UIAlertView(title, message, null, LocalizedStrings.Instance.GetString("Cancel"), LocalizedStrings.Instance.GetString("Ok"));
			alert.Clicked += (sender, e) =>
			{
				var handler = e.ButtonIndex == alert.CancelButtonIndex ? onCancel : onOk;
				if (handler != null)
					handler(alert);
			};
			alert.Show();
		}
	}
}
