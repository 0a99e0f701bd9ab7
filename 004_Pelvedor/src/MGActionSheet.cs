using System;
using System.Collections.Generic;
using CoreGraphics;
using UIKit;

namespace Pelvedor
{
	/// <summary>
	/// A sheet of buttons under a title, over the key window; a tapped button raises Clicked with
	/// its index in the list of button names.
	/// </summary>
	internal class MGActionSheet : UIView
	{
		readonly string title;
		readonly List<string> buttonNames;
		readonly bool compact;

		internal event EventHandler<MGActionSheetClickedEventArgs> Clicked;

		/// <summary>
		/// A compact sheet has narrower buttons.
		/// </summary>
		internal MGActionSheet(string title, List<string> buttonNames, bool compact)
		{
			this.title = title;
			this.buttonNames = buttonNames;
			this.compact = compact;
		}

		internal void Show()
		{
			var window = UIApplication.SharedApplication.KeyWindow;
			if (window == null)
				return;
			nfloat height = compact ? 36 : 44;
			nfloat y = 0;
			var titleLabel = new UILabel(new CGRect(16, y, window.Bounds.Width - 32, height)) { Text = title, TextAlignment = UITextAlignment.Center };
			AddSubview(titleLabel);
			y += height;
			for (int i = 0; i < buttonNames.Count; i++)
			{
				var index = i;
				var button = new UIButton(new CGRect(0, y, window.Bounds.Width, height));
				button.SetTitle(buttonNames[i], UIControlState.Normal);
				button.TouchUpInside += (sender, e) => Clicked?.Invoke(this, new MGActionSheetClickedEventArgs(index));
				AddSubview(button);
				y += height;
			}
			Frame = new CGRect(0, window.Bounds.Height - y, window.Bounds.Width, y);
			window.AddSubview(this);
		}

		/// <summary>
		/// Takes the sheet away.
		/// </summary>
		internal void DismissWithCancel(bool animated)
		{
			RemoveFromSuperview();
		}
	}
}
