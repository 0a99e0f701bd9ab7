using System;
using CoreGraphics;
using UIKit;

namespace Pelvedor
{
	/// <summary>
	/// A notice in a coloured bar at the top of the screen, over its content, for a few seconds;
	/// made with its Builder.
	/// </summary>
	internal class DWNotificationView : UILabel
	{
		internal enum DWNotificationViewColor
		{
			Orange,
		}

		internal class Builder
		{
			string text;
			DWNotificationViewColor color;

			internal Builder SetText (string text)
			{
				this.text = text;
				return this;
			}

			internal Builder SetColor (DWNotificationViewColor color)
			{
				this.color = color;
				return this;
			}

			internal DWNotificationView Build ()
			{
				return new DWNotificationView {
					Text = text,
					Lines = 0,
					TextAlignment = UITextAlignment.Center,
					TextColor = UIColor.White,
					BackgroundColor = ColorOf (color),
				};
			}

			static UIColor ColorOf (DWNotificationViewColor color)
			{
				switch (color) {
				case DWNotificationViewColor.Orange:
				default:
					return UIColor.Orange;
				}
			}
		}

		/// <summary>
		/// Shows the notice at the top of the key window for the seconds given, then takes it away.
		/// </summary>
		internal void Show (int seconds)
		{
			var window = UIApplication.SharedApplication != null ? UIApplication.SharedApplication.KeyWindow : null;
			if (window == null)
				return;
			Frame = new CGRect (0, 20, window.Bounds.Width, 44);
			window.AddSubview (this);
			UtilityMethods.PerformAfterDelay (seconds, RemoveFromSuperview);
		}
	}
}
