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

		/// <summary>
		/// Shows the text of the key, in the user's language, as an error with the detail below it.
		/// </summary>
		internal static void Error(string key, string detail)
		{
			new UIAlertView(LocalizedStrings.Instance.GetString("ErrorTitle"), LocalizedStrings.Instance.GetString(key) + "\n" + detail, null, LocalizedStrings.Instance.GetString("Ok"), null).Show();
		}

		/// <summary>
		/// Shows the title and message with one button (buttonTitle); onOk runs when it is pressed,
		/// onShown once the alert is up.
		/// </summary>
		internal static void HandleOkButtonPress(Action onOk, Action onShown, string title, string message, string buttonTitle)
		{
			var alert = new UIAlertView(title, message, null, buttonTitle);
			alert.Clicked += (sender, e) => onOk?.Invoke();
			alert.Show();
			onShown?.Invoke();
		}

		/// <summary>
		/// Runs the action on the main thread, after what is queued there.
		/// </summary>
		internal static void ExecuteOnMainThreadAsync(Action action)
		{
			UIApplication.SharedApplication.BeginInvokeOnMainThread(action);
		}

		/// <summary>
		/// Shows the title and message as a warning with No and Yes; the answer gets true for Yes.
		/// </summary>
		internal static void WarningYesNo(string title, string message, Action<bool> answer)
		{
			var alert = new UIAlertView(title, message, null, LocalizedStrings.Instance.GetString("No"), LocalizedStrings.Instance.GetString("Yes"));
			alert.Clicked += (sender, e) => answer(e.ButtonIndex != alert.CancelButtonIndex);
			alert.Show();
		}
	}
}
