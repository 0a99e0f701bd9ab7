using System;
using CoreGraphics;
using UIKit;

namespace Pelvedor
{
	/// <summary>
	/// A short message at the bottom of a screen, over its content; a new one replaces the one
	/// before.
	/// </summary>
	internal static class Toast
	{
		const int ToastTag = 0x70A57;

		/// <summary>
		/// Shows the text at the bottom of the controller's view, for the seconds given.
		/// </summary>
		internal static void Show(UIViewController controller, string text, int seconds)
		{
			var view = controller?.View;
			if (view == null)
				return;
			view.ViewWithTag(ToastTag)?.RemoveFromSuperview();
			var bounds = view.Bounds;
			var label = new UILabel(new CGRect(10, bounds.Height - 60, bounds.Width - 20, 40))
			{
				Tag = ToastTag,
				Text = text,
				Lines = 0,
				TextAlignment = UITextAlignment.Center,
				TextColor = UIColor.White,
				BackgroundColor = UIColor.FromWhiteAlpha(0, 0.7f),
			};
			view.AddSubview(label);
			UserMessage.ShowWarning(null, text);
			UtilityMethods.PerformAfterDelay(seconds, () => label.RemoveFromSuperview());
		}

		/// <summary>
		/// The message a toast shows for the error.
		/// </summary>
		internal static string ErrorMessageForException(Exception error)
		{
			return error == null ? null : error.Message;
		}
	}
}
