/*
 * Shows a list with an input bar under it: LoadView lays a text box and a Send button along the
 * bottom and shortens the table to end above them. While the view is on screen, keyboard
 * notifications fit the table into the space above the keyboard and bar, and scroll to the last
 * row when there is data. The observers are added in ViewDidLoad and ViewWillAppear and removed in
 * ViewDidDisappear. Send clears the box, returns it to typing mode and passes the text and the
 * wrapped onCommentAdded callback to AddComment, which subclasses fill in. Initialise wires views
 * that LoadView made, so it relies on UIKit calling LoadView before ViewDidLoad.
 */
using System;
using System.Collections;
using System.ComponentModel;
using Pelvedor.Controls;
using UIKit;
using Foundation;
using System.Drawing;
using CoreGraphics;
using Pelvedor.API;

namespace Pelvedor
{
	internal class BaseListWithTextInvoer<T, TCell> : BaseList<T, TCell> where TCell : UITableViewCell
	{
		/// <summary>
		/// Initial text of the box, read once in LoadView. It must be set before the view loads,
		/// and null gives an empty box.
		/// </summary>
		protected string DefaultText;
		UIView containerView;
		UIButton sendButton;
		protected DWTextView commentBox;
		float MaxHeight;
		/// <summary>
		/// LoadView sets MinHeight to 36 and padding to 6. That gives a 36-point box and button
		/// with 6 points around them, so the bar is 48 points high.
		/// </summary>
		float MinHeight;
		float padding;
		UIBarButtonItem closeButton;
		bool userCanCancel;
		AMAction cancelAction;

		Action<T> onCommentAdded;

		/// <summary>
		/// Tokens of the two keyboard observers; null means not registered. They are set and
		/// cleared together, so AddKeyboardObservers checks only the first.
		/// </summary>
		NSObject keyboardWillShowObserver;
		NSObject keyboardWillHideObserver;

		internal class TextViewDelegate : UITextViewDelegate
		{
			public delegate bool ShouldBeginEdit (UITextView textView);

			public ShouldBeginEdit HandleShouldBeginEditing;

			bool beginning;

			// The handler makes the view first responder itself; that inner call is refused, so
			// it does not call the handler again, and the outer one goes on.
			public override bool ShouldBeginEditing (UITextView textView)
			{
				if (beginning)
					return false;
				beginning = true;
				try {
					return HandleShouldBeginEditing == null || HandleShouldBeginEditing (textView);
				} finally {
					// Reset in finally, so a handler that throws does not leave every later
					// begin-editing refused.
					beginning = false;
				}
			}

			public delegate bool ShouldEndEdit (UITextView textView);

			public ShouldEndEdit HandleShouldEndEditing;
		}

		protected bool HasSendButton {
			set { 
				sendButton.Hidden = !value;
			}
		}

		#region implemented abstract members of BaseList

		public override void ViewDidLoad ()
		{
			Initialise ();
			AddKeyboardObservers ();
		}

		public override void ViewWillAppear (bool animated)
		{
			base.ViewWillAppear (animated);
			AddKeyboardObservers ();
		}

		/// <summary>
		/// The tokens are nulled so that the next ViewWillAppear registers fresh observers instead
		/// of returning early.
		/// </summary>
		public override void ViewDidDisappear (bool animated)
		{
			base.ViewDidDisappear (animated);
			if (keyboardWillShowObserver != null) {
				NSNotificationCenter.DefaultCenter.RemoveObserver (keyboardWillShowObserver);
				keyboardWillShowObserver = null;
			}
			if (keyboardWillHideObserver != null) {
				NSNotificationCenter.DefaultCenter.RemoveObserver (keyboardWillHideObserver);
				keyboardWillHideObserver = null;
			}
		}

		private void AddKeyboardObservers ()
		{
			if (keyboardWillShowObserver != null)
				return;

			// keyboard will show
			keyboardWillShowObserver = UIKeyboard.Notifications.ObserveWillShow (HandleKeyboardWillShow);

			// When the keyboard hides, the table gets the whole view again and scrolls to its last
			// item if the list has any.
			keyboardWillHideObserver = NSNotificationCenter.DefaultCenter.AddObserver (UIKeyboard.WillHideNotification, (e) => {
				TableView.Frame = this.View.Bounds;

				if (Manager.Data != null && (Manager.Data as ICollection).Count > 0) {
					ScrollToLastItem ();
				}
			});
		}

		void HandleKeyboardWillShow (object sender, NSNotificationEventArgs e)
		{
			var keyboardScreenEndFrame = (e.Notification.UserInfo.ObjectForKey (UIKeyboard.FrameEndUserInfoKey) as NSValue).CGRectValue;

			// Table height is whatever remains above the keyboard and input bar; for example 600 -
			// 50 - 216 - padding, so the keyboard frame decides the usable space.
			var keyboardHeight = (int)(this.View.Bounds.Size.Height - containerView.Frame.Height - keyboardScreenEndFrame.Height - padding);
			// When MainView.SubtractTopBarHeight() is true, another 20 points come off. The int
			// cast drops any fraction, so 327.5 becomes 327.
			if (MainView.SubtractTopBarHeight()) {
				keyboardHeight -= 20;
			}
			TableView.Frame = new RectangleF (0, 0, (float)TableView.Frame.Width, keyboardHeight);

			if (Manager.Data != null && (Manager.Data as ICollection).Count > 0) {
				ScrollToLastItem ();
			}
		}

		void ScrollToLastItem ()
		{
			var vw = commentBox.InputAccessoryView;
			if (null != vw) {
				(vw.Subviews [0] as UISegmentedControl).Hidden = true;
				(vw.InputViewController.ParentViewController.View.Subviews [1] as UIImageView).Hidden = true;
			}
			Manager.ScrollToLastItem (!UI.Instance.IsIpad, UITableViewScrollPosition.Middle);
			
		}

		void HandleKeyboardWillHide (object sender, NSNotificationEventArgs e)
		{
			TableView.Frame = this.View.Bounds;
		}

		protected virtual void PlaatsAnnulerenButton ()
		{
		}

		/// <summary>
		/// Clearing InputView and InputAccessoryView puts the system keyboard back, and any input
		/// view controller is dismissed. ReloadInputViews makes the change take effect while the
		/// box may already be first responder.
		/// </summary>
		protected virtual void GaNaarTypeModus ()
		{

			commentBox.InputView = null;
			commentBox.InputAccessoryView = null;
			commentBox.InputViewController?.DismissViewController(true,  null);
			commentBox.ReloadInputViews ();
			commentBox.BecomeFirstResponder ();

		}

		public override void DidRotate (UIInterfaceOrientation fromInterfaceOrientation)
		{
			if (commentBox.InputView != null && commentBox.InputView is UIInputView) {
				GaNaarTypeModus();
			}
			base.DidRotate (fromInterfaceOrientation);
		}

		protected virtual void GaUitTypeModus ()
		{
		}

		protected override void ShowEmptyView ()
		{
			ShowEmptyMessageView ("Nog geen comments");
		}

		void Initialise ()
		{
			commentBox.Delegate = new TextViewDelegate () {
				HandleShouldBeginEditing = (UITextView textView) => {
					GaNaarTypeModus ();
					return true;
				}
			};
		
			sendButton.TouchUpInside += (object sender, EventArgs e) => Send (commentBox.Text);
		}

		protected void SetTextViewHeight (nfloat height)
		{
			// diff is the old height minus the new one. For a box going from 36 to 60, diff is
			// -24, so the container grows 24 points and moves up 24, keeping its bottom edge in
			// place; the table then ends at the container's new Y.
			var diff = commentBox.Frame.Height - height;

			// set the heights
			var containerFrame = containerView.Frame;
			containerFrame.Height -= diff;
			containerFrame.Y += diff;
			containerView.Frame = containerFrame;

			commentBox.Frame = new CGRect (commentBox.Frame.X, commentBox.Frame.Y, commentBox.Frame.Width, height);

			TableView.Frame = new CGRect (TableView.Frame.X, TableView.Frame.Y, TableView.Frame.Width, (int)containerFrame.Y);
			ScrollToLastItem ();
		}

		protected void HideContainerView ()
		{
			// Fades the bar out over 0.2 seconds. Only when the fade ends is the bar hidden and
			// the table given all of Container.
			UIView.Animate (0.2, () => {
				containerView.Alpha = 0;
			}, () => {
				containerView.Hidden = true;
				TableView.Frame = Container.Bounds;
			});
		}

		protected void ShowContainerView ()
		{
			// The bar is unhidden before fading in so the alpha change shows. At the end the table
			// takes its superview's full bounds and scrolls to the top.
			UIView.Animate (0.2, () => {
				containerView.Hidden = false;
				containerView.Alpha = 1;
			}, () => {
				TableView.Frame = TableView.Superview.Bounds;
				TableView.ContentOffset = new CoreGraphics.CGPoint (0, 0);
			});
		}

		public Action<T> OnCommentAdded {
			set {
				onCommentAdded = value;
			}
		}

		protected virtual void Send (string text)
		{
			commentBox.Text = null;
			GaNaarTypeModus ();
			RequestDelegate<T> del = null;
			if (onCommentAdded != null) {
				del = new RequestDelegate<T>(onCommentAdded);
			}
			AddComment (text, del);
		}

		void HandleTouchUpInside (object sender, EventArgs e)
		{
			commentBox.Text = null;
			GaUitTypeModus ();
		}

		/// <summary>
		/// The view the list and the input bar lie in.
		/// </summary>
		UIView Container {
			get { return TableView.Superview ?? View; }
		}

		/// <summary>
		/// Sends the text as a new comment; the callback, when given, gets the comment once it is added.
		/// </summary>
		protected virtual void AddComment (string text, RequestDelegate<T> onAdded)
		{
		}

		#endregion

		public BaseListWithTextInvoer ()
		{
		}

		public BaseListWithTextInvoer (IntPtr ptr) : base (ptr)
		{
		}

		/// <summary>
		/// The list above an input bar: a text box and a Send button along the bottom of the screen.
		/// </summary>
		public override void LoadView ()
		{
			base.LoadView ();
			padding = 6;
			MinHeight = 36;
			MaxHeight = 100;
			// barHeight = 36 + 2 * 6 = 48, so on a 568-point view the bar starts at y 520 and the
			// table is 520 high. Autoresizing keeps the bar at full width and on the bottom edge.
			var barHeight = MinHeight + 2 * padding;
			var bounds = View.Bounds;
			containerView = new UIView (new CGRect (0, bounds.Height - barHeight, bounds.Width, barHeight)) {
				AutoresizingMask = UIViewAutoresizing.FlexibleWidth | UIViewAutoresizing.FlexibleTopMargin
			};
			// On a 320-point view the box is 222 wide (320 - 80 - 18), running from x 6 to 228.
			// The 80-point button starts at 234 and ends 6 points from the edge.
			commentBox = new DWTextView (new CGRect (padding, padding, bounds.Width - 80 - 3 * padding, MinHeight)) { Text = DefaultText ?? string.Empty };
			sendButton = new UIButton (UIButtonType.System) { Frame = new CGRect (bounds.Width - 80 - padding, padding, 80, MinHeight) };
			sendButton.SetTitle (Services.IOS.LocalizedStrings.Instance.GetString ("Send"), UIControlState.Normal);
			containerView.AddSubview (commentBox);
			containerView.AddSubview (sendButton);
			View.AddSubview (containerView);
			TableView.Frame = new CGRect (0, 0, bounds.Width, bounds.Height - barHeight);
		}

		/// <summary>
		/// The text box of the input bar.
		/// </summary>
		protected UITextView TextInputView {
			get { return commentBox; }
		}

		bool isSending;

		/// <summary>
		/// While a text is being sent, the Send button does not send another.
		/// </summary>
		protected bool IsSending {
			get { return isSending; }
			set {
				isSending = value;
				// Re-evaluates the button with the box's current text; before LoadView the box and
				// button are null and nothing changes.
				UpdateSaveButton (commentBox != null ? commentBox.Text : null);
			}
		}

		/// <summary>
		/// The Send button sends only while there is text and none is being sent.
		/// </summary>
		protected void UpdateSaveButton (string text)
		{
			if (sendButton != null)
				sendButton.Enabled = !isSending && !string.IsNullOrEmpty (text);
		}

		/// <summary>
		/// The busy view of the list, made on first use.
		/// </summary>
		protected DWBusyView _busyView {
			get {
				if (busyView == null) {
					busyView = new DWBusyView { AutoresizingMask = UIViewAutoresizing.FlexibleMargins };
					View.AddSubview (busyView);
				}
				return busyView;
			}
		}
	}
}
