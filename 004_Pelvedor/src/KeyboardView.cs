/*
 * Draws its own key pad inside a scroll view and builds up the public Text from the keys pressed,
 * raising OnPassChanged after every key. PlaatsButtons lays out the current layout's titles, the
 * twelve numeric keys or the 26 letters, three per row. On the numeric layout it also adds a
 * backspace button and a layout switch button. Switching layouts removes the subviews and calls
 * PlaatsButtons again; only the switch button survives the change to letters. A hidden
 * DesktopKeyboardInput text field is created during construction.
 */
using System;
using System.Collections.Generic;
using ObjCRuntime;
using UIKit;
using CoreGraphics;
using Foundation;
using Pelvedor;
using System.Runtime.CompilerServices;

namespace Pelvedor
{
	class KeyboardView : UIView
	{
		private class DesktopKeyboardInput : UITextField
		{
			private static Selector ShouldDeleteSelector;

			[MethodImpl (MethodImplOptions.NoInlining)]
			public DesktopKeyboardInput () : base ()
			{
				// The selector is built once and shared by every instance through the static
				// field.
				if (ShouldDeleteSelector == null) {
					ShouldDeleteSelector = new Selector ("shouldDeleteBackward");
				}

				// Create the UITextInput delegates so iOS doesn't start throwing warnings.
				// The color is set to ClearColor so it doesn't display any text.
				this.Text = "";
				this.Enabled = true;
				this.Hidden = true;
				this.TextColor = UIColor.Clear;
				Delegate = new TextFieldDelegate ();
			}

			[MethodImpl (MethodImplOptions.NoInlining)]
			public override void DeleteBackward ()
			{
			}
		}
		
		private class TextFieldDelegate : UITextFieldDelegate
		{
		
		}
		
		/// <summary>
		/// Numeric is 0, so it is also the default value of a field of this type.
		/// </summary>
		public enum TypeOfKeyboard
		{
			Numeric = 0,
			Alphabetic
		}
		private TypeOfKeyboard typeOfKeyboard;
		
		/// <summary>
		/// Titles in grid order, three per row. On the numeric layout the last row is "start", "0",
		/// "wis".
		/// </summary>
		private string[] cijfersList;
		private string[] lettersList;
		private List<UIButton> buttonList;
		private UIButton backspaceButton;
		private UIButton switchKeyboardButton;
		/// <summary>
		/// Null until the first key. KeyPressed formats null as empty, and DeleteText turns it into
		/// "".
		/// </summary>
		public string Text;
		private UIColor titleColor;
		private UIImage buttonImage;
		
		private float BUTTONWIDTH { [MethodImpl (MethodImplOptions.NoInlining)] get { return 78; } }
		private float BUTTONHEIGHT { [MethodImpl (MethodImplOptions.NoInlining)] get { return 50; } }
		
		[MethodImpl (MethodImplOptions.NoInlining)]
		public KeyboardView (CGRect rect) : base(rect)
		{
			this.AutoresizesSubviews = true;
			
			cijfersList = new string[]{"1","2","3","4","5","6","7","8","9","start","0","wis"};
			// The 26 letters fill eight full rows and a ninth row holding only "n" and "m".
			lettersList = new string[]{"q","w","e","r","t","y","u","i","o","p","a","s","d","f","g","h","j","k","l","z","x","c","v","b","n","m"};
			
			typeOfKeyboard = TypeOfKeyboard.Numeric;
			new DesktopKeyboardInput ();
			PlaatsButtons ();
		}
		
		[MethodImpl (MethodImplOptions.NoInlining)]
		public void PlaatsButtons ()
		{
			// A new list is made on every call, so buttonList holds only the keys of the current
			// layout.
			buttonList = new List<UIButton> ();
			string[] titelList = null;
			
			if (typeOfKeyboard == TypeOfKeyboard.Numeric) {
				titelList = cijfersList;
			} else {
				titelList = lettersList;
			}
			
			// The columns start at x 10, 96 and 182, because each step is 78 + 8. Rows start at y
			// 5 and are 55 apart.
			float x = 10;
			float y = 5;
			float xStep = BUTTONWIDTH + 8;
			float yStep = 55;
			
			// Sized to the view's bounds at the moment of the call.
			var scrollview = new UIScrollView (Bounds);
			scrollview.BackgroundColor = DesignerTheme.KeyboardBackgroundColor;
			scrollview.Bounces = true;
			
			foreach (string buttonTitle in titelList) {
				var button = new UIButton ();
				button.Frame = new CGRect (x, y, BUTTONWIDTH, BUTTONHEIGHT);
				button.SetTitle (buttonTitle, UIControlState.Normal);
				button.SetTitleColor (titleColor, UIControlState.Normal);
				button.SetBackgroundImage (buttonImage, UIControlState.Normal);
				button.TitleLabel.Font = DesignerTheme.Font;
				// The lambda reads the button's title at tap time, so a title changed later by
				// SetTitles changes what the key types.
				button.TouchUpInside += (sender, e) =>
					{
						KeyPressed (button.Title (UIControlState.Normal));
					};

				scrollview.AddSubview (button);
				buttonList.Add (button);
				
				x += xStep;
				// After every third button the next button starts a new row at the left margin.
				if (buttonList.Count % 3 == 0) {
					x = 10;
					y += yStep;
				}
			}

			this.TranslatesAutoresizingMaskIntoConstraints = false;
			// The height is y after the loop plus 40. Numeric: twelve keys leave y at 5 + 4 × 55 =
			// 225, giving 265. Letters: 26 keys leave y at 445, giving 485.
			scrollview.ContentSize = new CGSize (this.Frame.Width, y + 40);
			this.AddSubview (scrollview);
			this.AlignFullyWithSuperview (scrollview);
			
			// The backspace and switch buttons are only created on the numeric layout. The letter
			// branch adds back the switch button from the previous layout, which
			// SwitchAlphabeticKeyboard has removed.
			if (typeOfKeyboard == TypeOfKeyboard.Numeric) {
				backspaceButton = new UIButton ();
				backspaceButton.HorizontalAlignment = UIControlContentHorizontalAlignment.Center;
				backspaceButton.VerticalAlignment = UIControlContentVerticalAlignment.Center;
				backspaceButton.SetBackgroundImage (DesignerTheme.Background, UIControlState.Normal);
				backspaceButton.Layer.CornerRadius = 29;
				backspaceButton.Layer.BorderWidth = -1;
				backspaceButton.Layer.BorderColor = DesignerTheme.TextMiddleLight.CGColor;
				// Placed in the bottom right corner, 172 wide and 58 tall, 10 points above the
				// bottom edge. For a 320 × 480 view its origin is (148, 412).
				backspaceButton.Frame = new CGRect (this.GetWidth () - 172, this.GetHeight () - 10 - 58, 172, 58);
				backspaceButton.TouchUpInside += (sender, e) =>
					{
						DeleteText (sender, e);
					};
				
				DesignerTheme.Apply (backspaceButton);
				this.AddSubview (backspaceButton);

				switchKeyboardButton = new UIButton ();
				switchKeyboardButton.HorizontalAlignment = UIControlContentHorizontalAlignment.Center;
				switchKeyboardButton.VerticalAlignment = UIControlContentVerticalAlignment.Center;
				switchKeyboardButton.SetTitle ("ABC", UIControlState.Normal);
				switchKeyboardButton.TouchUpInside += (sender, e) => SwitchKeyboard (sender, e);
				switchKeyboardButton.SetBackgroundImage (DesignerTheme.Background, UIControlState.Normal);
				switchKeyboardButton.Layer.CornerRadius = GlobalVariables.BorderRounding;
				switchKeyboardButton.Layer.BorderWidth = GlobalVariables.BorderWidth;
				switchKeyboardButton.Layer.BorderColor = DesignerTheme.TextMiddleLight.CGColor;
				// y is reused for the view's height. The switch button sits 60 points above the
				// bottom edge, 12 points from the left.
				y = (float)Frame.Height;
				switchKeyboardButton.Frame = new CGRect (12, y - 60, 200, 50);
				this.AddSubview (switchKeyboardButton);
			} else {
				switchKeyboardButton.SetTitle ("123", UIControlState.Normal);
				this.AddSubview (switchKeyboardButton);
			}

			// Applied on both layouts, after either branch has set the title.
			switchKeyboardButton.TitleLabel.TextColor = DesignerTheme.TextMiddleLight;
			switchKeyboardButton.TitleLabel.Font = DesignerTheme.Font;
		}
		
		[MethodImpl (MethodImplOptions.NoInlining)]
		private void KeyPressed (string buttonTitle)
		{
			// Once Text reaches 85 characters keys are ignored, but OnPassChanged still fires.
			if (Text == null || Text.Length < 85) {
				// "start" and "wis" both clear Text. The letter layout has neither key.
				if (buttonTitle.ToLower () == "start") {
					Text = "";
				} else if (buttonTitle.ToLower () == "wis") {
					Text = "";
				} else {
					// Each key adds a space and its title. From null, pressing "1" then "2" gives
					// " 1 2".
					Text = string.Format ("{0} {1}", Text, buttonTitle);
				}
			}
			if (OnPassChanged != null)
				OnPassChanged (this, EventArgs.Empty);
		}
		
		[MethodImpl (MethodImplOptions.NoInlining)]
		private void SetTitles (string[] titles)
		{
			// Titles are matched to buttons by index, so titles needs at least as many entries as
			// buttonList. On the letter layout the tenth button (index 9, "p") shows "Shift"
			// instead.
			for (int i = 0; i < buttonList.Count; i++) {
				var button = buttonList [i];
				if (typeOfKeyboard == TypeOfKeyboard.Alphabetic && i == 9) {
					button.SetTitle ("Shift", UIControlState.Normal);
				} else {
					button.SetTitle (titles [i].ToUpper (), UIControlState.Normal);
				}
			}
		}
		
		[MethodImpl (MethodImplOptions.NoInlining)]
		public void SwitchAlphabeticKeyboard ()
		{
			// Every subview is removed and all but the switch button are disposed, since
			// PlaatsButtons still references the switch button afterwards.
			foreach (UIView view in Subviews) {
				view.RemoveFromSuperview ();
				if (view != switchKeyboardButton)
					view.Dispose ();
			}
			// The layout must be set before PlaatsButtons, because that method reads it to choose
			// the titles and whether to create control buttons.
			typeOfKeyboard = TypeOfKeyboard.Alphabetic;
			SetNeedsLayout ();
			PlaatsButtons ();
		}
		
		[MethodImpl (MethodImplOptions.NoInlining)]
		public void SwitchToNumericKeyboard ()
		{
			// Here every subview is disposed, including the switch button; the numeric branch of
			// PlaatsButtons creates a new one.
			foreach (UIView view in Subviews) {
				view.RemoveFromSuperview ();
				view.Dispose ();
			}
			typeOfKeyboard = TypeOfKeyboard.Numeric;
			SetNeedsLayout ();
			PlaatsButtons ();
		}
		
		[MethodImpl (MethodImplOptions.NoInlining)]
		private void DeleteText (object sender, EventArgs e)
		{
			// Removes the last two characters, which is one single-character key plus its leading
			// space: " 1 2" becomes " 1". A Text of length 0 or 1, or null, becomes "".
			if (Text != null && Text.Length > 1) {
				Text = Text.Substring (0, Text.Length - 2);
			} else {
				Text = "";
			}
			if (OnPassChanged != null)
				OnPassChanged (this, EventArgs.Empty);
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		private void SwitchKeyboard (object sender, EventArgs e)
		{
			// The title is set before the rebuild. On the switch to letters the same button
			// survives, and the letter branch of PlaatsButtons sets "123" again.
			if (typeOfKeyboard == TypeOfKeyboard.Numeric) {
				switchKeyboardButton.SetTitle ("123", UIControlState.Normal);
				SwitchAlphabeticKeyboard ();
			} else {
				switchKeyboardButton.SetTitle ("ABC", UIControlState.Normal);
				SwitchToNumericKeyboard ();
			}
		}

		/// <summary>
		/// Raised when a key changes Text.
		/// </summary>
		public event EventHandler OnPassChanged;
	}
}
