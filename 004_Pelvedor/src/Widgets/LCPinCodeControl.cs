/*
 * The PIN unlock control. It places an optional wrapping description under the top padding, then a
 * PasswordView that fills the rest of the frame. A correct entry is stored in the controller's
 * State and passed on to LCUnlockController.Unlock.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using Foundation;
using UIKit;
using ZXing;
using CoreGraphics;
using UIControl = UIKit.UIControl;
using UIView = UIKit.UIView;

namespace Pelvedor.Widgets
{
	internal class LCPinCodeControl : LCUnlockControl
	{
		PasswordView passCodeView;

		internal override void Initialize()
		{
			// When the lock has no expected code yet, the view is updated once the code's
			// properties change. The null checks cover changes before the view exists or after
			// CleanUp.
			if (string.IsNullOrEmpty(unlockController.AMContentLock.Code.ExpectedValue))
			{
				unlockController.AMContentLock.Code.PropertyChanged += (sender, e) =>
				{
					if (unlockController.AMContentLock.Code.ExpectedValue != null &&
						unlockController.AMContentLock.Code.NumberOfCharacters != null &&
						passCodeView != null)
					{
						passCodeView.NumberOfCharacters = (int)unlockController.AMContentLock.Code.NumberOfCharacters;
						passCodeView.ExpectedPinCode = unlockController.AMContentLock.Code.ExpectedValue;
					}
				};
			}

			nfloat passCodeY = 0;
			nfloat descriptionHeight = 0;

			// The description label is added only for non-empty text, and the PIN view then starts
			// one padding below it.
			if (unlockController != null &&
				unlockController.AMContentLock != null &&
				unlockController.AMContentLock.Description != null &&
				unlockController.AMContentLock.Description.Text != null &&
				string.IsNullOrEmpty(unlockController.AMContentLock.Description.Text.Value) == false)
			{
				var description = new UILabel()
				{
					Lines = 0,
					UserInteractionEnabled = false,
					Text = unlockController.AMContentLock.Description.Text.Value,
					Font = UIFont.SystemFontOfSize(18),
					LineBreakMode = UILineBreakMode.WordWrap,
					Frame = new CGRect(UIConstants.PADDING, UIConstants.PADDING,
										   Frame.Width - (UIConstants.PADDING * 2),
										   0)
				};
				description.SizeToFit();
				descriptionHeight = description.Frame.Height;

				passCodeY = description.Frame.Top + description.Frame.Height + UIConstants.PADDING;

				Add(description);
			}

			var passwordHeight = (Frame.Height - (UIConstants.PADDING * 2));
			// Example: frame 400, padding 10, description 50 high, so passCodeY is 70; 380 + 70 =
			// 450 exceeds 400, so the height becomes 330.
			if (passwordHeight + passCodeY > Frame.Height)
			{
				passwordHeight = Frame.Height - passCodeY;
			}

			// Uses one digit when the lock gives no NumberOfCharacters.
			passCodeView = new PasswordView(new CGRect(0, passCodeY, Frame.Width, passwordHeight),
				this.unlockController.AMContentLock.Code.NumberOfCharacters.GetValueOrDefault(1),
				UIColor.Clear,
				item => HandleInitialSetup(item.ToString()),
				item => HandlePasswordEntrySuccess(item.ToString())
			);

			Add(passCodeView);

		}

		internal override void CleanUp()
		{
			// Requires Initialize to have run, since passCodeView must be set.
			passCodeView.Dispose();
			passCodeView = null;
		}

		void HandleInitialSetup(string pinCode)
		{
			// The cast needs NumberOfCharacters to be set; a null value throws here.
			passCodeView.ExpectedPinCode = unlockController.AMContentLock.Code.ExpectedValue;
			passCodeView.NumberOfCharacters = (int)unlockController.AMContentLock.Code.NumberOfCharacters;
		}

		void HandlePasswordEntrySuccess(string pinCode)
		{
			// Stored under "pincode.input", which LCUnlockController.Unlock passes as the PinCode
			// argument.
			unlockController.State.SetValue<string>("pincode.input", pinCode);
			unlockController.Unlock();
		}

		void HandleToMuchRetries()
		{
		}
	}
}
