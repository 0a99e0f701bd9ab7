/*
 * A full-screen code entry view in which a label and a row of boxes sit above a KeyboardView,
 * whose OnPassChanged drives everything. Each change repaints the boxes. Once CharLength
 * characters are in, OnPassChanged either checks them against the stored code, counting tries
 * down, or, when no code is stored, asks for a new code twice and compares the two entries.
 * Outcomes leave through OnPasswordEnteredSucces, OnNewPasswordSet or OnPasswordEnteredInvalid,
 * and each of these also turns off user interaction. The typed text lives only in the keyboard
 * view and is read back through PasswordValue.
 */
using System;
using CoreGraphics;
using UIKit;

namespace Pelvedor
{
	internal partial class PasswordView : UIView
	{
		UITextField [] characters;
		DWLabel text;
		string password;
		const float KeyBoardHeight = 272f;
		const int CharLength = 4;
		KeyboardView keyboardView;
		/// <summary>
		/// Counts wrong entries down. With maxTries 3, wrong entries leave it at 2, 1 and then 0,
		/// and only a fourth wrong entry, seen with 0 left, raises OnPasswordEnteredInvalid.
		/// </summary>
		int TriesLeft;
		DWLinearLayout lin;
		string initialPassword;
		public string PasswordInvalid = "PASSWORD INVALID";
		public string PasswordEnter = "ENTER PASSWORD";
		public string PasswordCreate = "CREATE PASSWORD";
		public string PasswordRepeat = "REPEAT PASSWORD";
		public string PasswordRepeatFail = "PASSWORD DIDN'T MATCH";

		#region Events
		public event Action<string> OnNewPasswordSet;
		public event Action OnPasswordEnteredInvalid;
		public event Action<string> OnPasswordEnteredSucces;
		#endregion

		public PasswordView (IntPtr ptr) : base (ptr)
		{
		}

		public bool IsCreatingNewPassword {
			get;
			private set;
		}

		void UpdateBoard ()
		{
			for (var i = 0; i < CharLength; ++i) {
				var view = characters [i];
                // PasswordValue is null while the keyboard holds no text, so that case counts as
                // zero typed characters.
                var passLength = PasswordValue?.Length ?? 0;
				if (i < passLength) {
					view.Text = "*";
					view.BackgroundColor = UIColor.White;
				} else {
					view.Text = "";
					view.BackgroundColor = UIColor.LightGray;
				}
			}


		}

		/// <summary>
		/// Clears the typed text, shows the enter prompt again and restores the label's top margin
		/// before laying it out.
		/// </summary>
		void ResetBoard ()
		{
			this.PasswordValue = "";
			text.SetPropertyValue ("text", this.PasswordEnter);

			for (var i = 0; i < CharLength; ++i) {
				var view = characters [i];
				view.Text = "";
				view.BackgroundColor = UIColor.LightGray;
			}
			Console.WriteLine ("Changing to:{0}", lin.LayoutMargins.Bottom);
			this.lin.LayoutMargins = new UIEdgeInsets (182f, 104f, 147f, 104f);
			Console.WriteLine ("Did Change to:{0}", lin.LayoutMargins.Bottom);
			this.lin.LayoutControls ();
		}

		void OnPassChanged (object sender, EventArgs e)
		{
			// Nothing is checked until the full length is typed, and codes are compared ignoring
			// case.
			if (PasswordValue.Length == CharLength) {
				UtilityMethods.RunOnMainThread (() => {
					UpdateBoard ();
					if (this.TriesLeft == 0 && password.ToUpper () != PasswordValue.ToUpper ()) {
						this.UserInteractionEnabled = false;
						//forgot password
						Console.WriteLine ("Max tries, sending disabled event");
						if (this.OnPasswordEnteredInvalid != null)
							OnPasswordEnteredInvalid ();
					} else if (IsCreatingNewPassword) {
						// The first entry is only remembered. The second entry must equal it
						// exactly, and a mismatch forgets both so the user starts over.
						if (initialPassword == null) {
							initialPassword = PasswordValue;
							ResetBoard ();
							text.SetPropertyValue ("text", this.PasswordRepeat);
						
							// Places the repeat prompt lower than the 182 top margin that
							// ResetBoard has just set.
							this.lin.LayoutMargins = new UIEdgeInsets (250f, 104f, 147f, 104f);
							this.lin.LayoutControls ();
						} else {
							if (initialPassword != PasswordValue) {
								ResetBoard ();
								initialPassword = null;
								text.SetPropertyValue ("text", this.PasswordRepeatFail);
							} else {
								if (this.OnNewPasswordSet != null)
									OnNewPasswordSet (PasswordValue);
								this.UserInteractionEnabled = false;
							}
						}
					} else if (password.ToUpper () != PasswordValue.ToUpper ()) {
						--TriesLeft;
						ResetBoard ();
						text.SetPropertyValue ("text", PasswordInvalid);
						Console.WriteLine ("Password did not match");

					} else {
						this.UserInteractionEnabled = false;
						Console.WriteLine ("Password matched");
						if (this.OnPasswordEnteredSucces != null)
							OnPasswordEnteredSucces (PasswordValue);
					}

				});
			} else {
				UpdateBoard ();
			}

		}

		public void SetText (string text)
		{
			this.text.SetPropertyValue ("text", text);
		}

		//password should be empty in the "create" case, or case where no password.
		public PasswordView (string password, int maxTries, CGRect rect) : base (rect)
		{
			this.Frame = rect;
			this.password = password;
			// A null or empty code switches the view to creating a new one.
			IsCreatingNewPassword = String.IsNullOrEmpty (this.password);

			this.text = new DWLabel ();
			this.TriesLeft = maxTries;
			if (IsCreatingNewPassword) {
				text.SetPropertyValue ("text", this.PasswordCreate);
			} else {
				text.SetPropertyValue ("text", this.PasswordEnter);
			}
			text.TextAlignment = UITextAlignment.Center;
			text.SetPropertyValue ("color", "#808080");
			text.SetPropertyValue ("weight", "0.43");
			text.SetPropertyValue ("size", 30);
			text.SetPropertyValue ("position", "relative");
			text.SetPropertyValue ("topPosition", rect.Height - KeyBoardHeight - 75);

			var lp = new DWLayoutParam (this.text);
			lp.Width = DWLayoutParam.FillParent;
			lp.Height = DWLayoutParam.WrapContent;

			var keyboardHeight = 150;
			characters = new UITextField [CharLength];
			var keyboard = 50 * CharLength;
			// Centres the row of boxes, each 50 wide: for a width of 320 the row is 200 wide and
			// starts at 60.
			var xloc = rect.Width - rect.Width / 2.0f - keyboard / 2.0f;
			var ydrop = 6f;
			for (var i = 0; i < CharLength; ++i) {
				// The boxes sit 150 plus 6 above the space kept for the keyboard, so a height of
				// 568 puts them at 568 - 272 - 156 = 140.
				var character = new UITextField (new CGRect (50 * i + xloc, rect.Height - KeyBoardHeight - keyboardHeight - ydrop, 50, 50));
				character.Font = UIFont.SystemFontOfSize (15);
				character.BackgroundColor = UIColor.LightGray;
				character.SetPropertyValue ("textalignment", "center");
				character.Layer.CornerRadius = 5;
				characters [i] = character; 
				AddSubview (character);
			}

			this.lin = new DWLinearLayout (Orientation.Vertical);
			var lin = this.lin;
			lin.Frame = rect;
			this.BackgroundColor = UIColor.White.ColorWithAlpha (0.9f);
			lin.AddControl (text, lp);
			this.AddSubview (lin);

			this.keyboardView = new KeyboardView (rect);
			this.AddSubview (keyboardView);
			this.keyboardView.OnPassChanged += OnPassChanged;
			lin.LayoutControls ();
			// Starts from empty text so that the board begins blank.
			this.PasswordValue = "";
			this.Frame = rect;
		}

		/// <summary>
		/// A one-shot callback that receives the current text when the view first moves to a
		/// superview.
		/// </summary>
		Action<string> initialSetup;

		/// <summary>
		/// A view that asks for a code it learns later: initialSetup runs once the view is put on
		/// screen (to give it ExpectedPinCode), success with the code when the right one is
		/// entered.
		/// </summary>
		public PasswordView (CGRect rect, int numberOfCharacters, UIColor backgroundColor, Action<string> initialSetup, Action<string> success) : this ("", 3, rect)
		{
			NumberOfCharacters = numberOfCharacters;
			BackgroundColor = backgroundColor;
			this.initialSetup = initialSetup;
			OnPasswordEnteredSucces += success;
		}

		public override void MovedToSuperview ()
		{
			base.MovedToSuperview ();
			// The callback is cleared before it runs, so only the first move can run it, and only
			// if that move puts the view into a superview.
			var setup = initialSetup;
			initialSetup = null;
			if (Superview != null && setup != null)
				setup (PasswordValue);
		}

		/// <summary>
		/// The code that opens the view; without one the view asks for a new code.
		/// </summary>
		public string ExpectedPinCode {
			get { return password; }
			set {
				// Setting the code also switches the mode and the prompt; an empty value means
				// create mode.
				password = value;
				IsCreatingNewPassword = String.IsNullOrEmpty (password);
				text.SetPropertyValue ("text", IsCreatingNewPassword ? this.PasswordCreate : this.PasswordEnter);
			}
		}

		public int NumberOfCharacters { get; set; }

		/// <summary>
		/// The characters typed on the keyboard view, without the spaces it puts between them.
		/// </summary>
		public string PasswordValue {
			get { return keyboardView.Text?.Replace (" ", ""); }
			set { keyboardView.Text = value; }
		}
	}
}
