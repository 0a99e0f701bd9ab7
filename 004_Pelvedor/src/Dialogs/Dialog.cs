using Pelvedor.Services.IOS;

namespace Pelvedor.Dialogs
{
	/// <summary>
	/// A message the user closes with one button.
	/// </summary>
	internal static class Dialog
	{
		internal static void Popup(string title, string message, string button)
		{
			new DWAlertView(title, message, null, button).Show();
		}
	}
}
