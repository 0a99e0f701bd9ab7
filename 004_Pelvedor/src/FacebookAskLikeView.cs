/*
 * Shows a dimmed overlay with a white card that asks the user to follow a Facebook page, with a
 * follow button and a no-thanks button. Tapping the backdrop, pressing no thanks, or an
 * eight-second timer closes it through Cancel. Follow awaits AFHFacebook.UseFollowGraphAction. On
 * success it records the follow with App.API and shows a confirmation; a DIALOG result shows an
 * explanation with an Ok button that opens the returned text as a URL; any other failure shows the
 * error and enables follow again. A static weak reference lets ForceClose close the view built
 * last.
 */
using System;
using System.Linq;
using UIKit;
using CoreGraphics;
using CoreAnimation;
using Foundation;
using Consument.iOS;
using FacebookModel;

namespace Pelvedor
{
	class FacebookAskLikeView : UIView
	{
		/// <summary>
		/// Spacing used for every inset in the layout.
		/// </summary>
		nfloat Margin = 12;

		public UIButton noThanks;

		UIView transparantView;

		bool loadInBox;

		/// <summary>
		/// Static, so it is shared by all instances: building a new view replaces the timer, and
		/// Cancel invalidates whichever one is current.
		/// </summary>
		static NSTimer dismissTimer;

		System.Action dismissView;

		/// <summary>
		/// Weak, so ForceClose can reach the view built last without keeping it alive; Cancel
		/// clears it.
		/// </summary>
		static WeakReference theView;

		public static void ForceClose ()
		{
			if (theView != null && theView.IsAlive) {
				FacebookAskLikeView view = (FacebookAskLikeView)theView.Target;
				if (view != null) {
					view.Cancel ();
				}
			}
		}

		public FacebookAskLikeView (CGRect rect, FacebookModel.User user, string tekst) : base (rect)
		{
			loadInBox = true;

			LayoutMargins = UIEdgeInsets.Zero;

			BackgroundColor = UIColor.Clear;

			theView = new WeakReference (this);

			transparantView = new UIView (Frame);

			transparantView.UserInteractionEnabled = true;

			transparantView.BackgroundColor = StaticColors.WidgetBorderColor.ColorWithAlpha (0.5f);

			AddSubview (transparantView);

			// Starts with zero height; its final frame is set once all the content is laid out.
			UIView whiteBackground = new UIView (new CGRect (Margin, 0, Frame.Width - (2 * Margin), 0));

			whiteBackground.Layer.ShadowOpacity = 0.8f;

			whiteBackground.Layer.ShadowColor = StaticColors.TextColor.CGColor;

			whiteBackground.Layer.ShadowOffset = new CGSize (1, 1);

			whiteBackground.Layer.ShadowRadius = 3;

			whiteBackground.BackgroundColor = UIColor.White;

			string msg = tekst;

			// The user's fanpageMessage beats tekst, which beats the built-in question, and the
			// winner goes through Translation.Get.
			if (string.IsNullOrEmpty (msg)) {
				msg = "Would you like to follow us on Facebook?";
			}

			if (user != null) {
				if (!string.IsNullOrEmpty (user.fanpageMessage)) {
					msg = user.fanpageMessage;
				}
			}

			UILabel label = new UILabel (new CGRect (Margin, 0, whiteBackground.Frame.Width - (2 * Margin), 0));

			label.Text = Translation.Get (msg);

			label.Font = StaticFonts.HelveticaFont (15);

			label.LineBreakMode = UILineBreakMode.WordWrap;

			label.Lines = 0;

			label.SizeToFit ();

			label.Frame = new CGRect (new CGPoint (Margin, Margin), label.Frame.Size);

			whiteBackground.AddSubview (label);

			// Buttons sit 10 plus a margin below the label: a label of height 40 at y 12 ends at
			// 52, which gives 74.
			nfloat topOffset = label.Frame.Bottom + Margin + 10;

			UIButton follow = new UIButton (new CGRect (Margin, topOffset, 80, 30));

			follow.AccessibilityLabel = "k_i_follow";

			VFormApplyLogic.ApplyButtonStyle (follow, StaticColors.FBFollow, StaticColors.ButtonTextColor, true);
			
			follow.SetTitle (Translation.Get ("Ik volg"), UIControlState.Normal);

			follow.TouchUpInside += async (sender, e) => {
				
				// Disabled during the await so that a second tap cannot start another follow.
				follow.Enabled = false;

				topOffset = label.Frame.Bottom + Margin + 10;

				System.nfloat width = Frame.Width - (2 * Margin) - 20;

				App.HandleAsyncAction ("Postback", "facebook_follow");
						
				// Item1 tells success; Item2 is the text shown, or the URL opened in the DIALOG
				// case; Item3 marks that case.
				Tuple<bool, string ,string> result = await AFHFacebook.UseFollowGraphAction(user);

				if(result.Item1){
							
					App.API.User_Follow_Fanpage(user.id,"FACEBOOK", null);
				}

				if (result.Item1) 
				{					
					UILabel messageLabel = new UILabel (new CGRect (20 + Margin, topOffset, width, 200));

					messageLabel.Text = Translation.Get ("You now follow");

					messageLabel.Font = StaticFonts.HelveticaFont (14);

					messageLabel.TextAlignment = UITextAlignment.Center;

					messageLabel.TextColor = StaticColors.FBFollow;

					messageLabel.LineBreakMode = UILineBreakMode.WordWrap;

					messageLabel.Lines = 0;

					messageLabel.SizeToFit ();

					topOffset += messageLabel.Frame.Height;

					messageLabel.Frame = new CGRect(20+Margin,topOffset - 10 - Margin,messageLabel.Frame.Width,messageLabel.Frame.Height);

					whiteBackground.AddSubview (messageLabel);

					UITextView msgContent = new UITextView (new CGRect (20+Margin, topOffset, width - 30, label.Frame.Height));
					
					msgContent.Text = result.Item2;
					
					msgContent.Font = StaticFonts.MediumStandardFont;
					
					msgContent.TextAlignment = UITextAlignment.Center;
					
					msgContent.TextColor = StaticColors.TextColor;
					
					msgContent.ScrollEnabled = false;
					
					msgContent.UserInteractionEnabled = false;

					whiteBackground.AddSubview (msgContent);

					topOffset += msgContent.Frame.Height + Margin;

				} else {

					if (result.Item3 == "DIALOG") {
						// The pause stays on and the timer is stopped, so the card waits for the
						// Ok button.
						App.StayPaused = true;

						if (dismissTimer != null)
							dismissTimer.Invalidate ();

						topOffset = label.Frame.Bottom + Margin + 10;

						width = Frame.Width - (2 * Margin) - 20;
						
						UILabel messageLabel = new UILabel (new CGRect (20 + Margin, topOffset, width, 200));

						messageLabel.Text = "U dacht nu ook eens na";

						messageLabel.Font = StaticFonts.HelveticaFont (14);

						messageLabel.TextAlignment = UITextAlignment.Center;
						
						messageLabel.TextColor = StaticColors.FBFollow;
						
						messageLabel.LineBreakMode = UILineBreakMode.WordWrap;
						
						messageLabel.Lines = 0;
						
						messageLabel.SizeToFit ();
						
						messageLabel.Frame = new CGRect(20+Margin,topOffset,messageLabel.Frame.Width,messageLabel.Frame.Height);
						
						whiteBackground.AddSubview (messageLabel);

						// Taken from the message label's bottom, so the text view is placed just
						// under the message label.
						topOffset = messageLabel.Frame.Bottom + 2 * Margin;

						UITextView msgContent = new UITextView (new CGRect (20+Margin, topOffset, width - 30, 200));

						msgContent.Text = "\nMisschien vind u het toch wel leuk om te volgen?";

						msgContent.Font = StaticFonts.MediumStandardFont;

						msgContent.TextAlignment = UITextAlignment.Center;

						msgContent.TextColor = StaticColors.TextColor;

						msgContent.ScrollEnabled = false;
						
						msgContent.UserInteractionEnabled = false;

						msgContent.SizeToFit ();

						whiteBackground.AddSubview (msgContent);

						topOffset += msgContent.Frame.Height;

						UIButton msgButton = new UIButton (new CGRect (20+Margin, topOffset,width-30,40));

						msgButton.SetTitle ("Ok", UIControlState.Normal);

						VFormApplyLogic.ApplyButtonStyle (msgButton, StaticColors.GrayTextColor, StaticColors.ButtonTextColor, true);

						msgButton.TouchUpInside += (sender2, e2) => 
						{
							// Opens Item2 as a URL before closing and lifting the pause.
							App.OpenExternalUrl (result.Item2);

							Cancel(); App.StayPaused = false;
						};

						whiteBackground.AddSubview (msgButton);

						topOffset += msgButton.Frame.Height + Margin;

						UpdateHeight (topOffset);

						// Returns before the shared UpdateHeight below, and follow stays disabled.
						return;
					}
					// The error goes under the no-thanks row, and follow moves below it, enabled
					// again for a retry.
					topOffset = noThanks.Frame.Bottom + Margin;

					UILabel errorTextLabel = new UILabel (new CGRect (follow.Frame.X, topOffset, label.Frame.Width, 80));

					errorTextLabel.Text = result.Item2;
					
					errorTextLabel.Font = StaticFonts.HelveticaFont (13);

					errorTextLabel.SizeToFit ();

					errorTextLabel.TextColor = StaticColors.ErrorColor;

					errorTextLabel.LineBreakMode = UILineBreakMode.WordWrap;
					
					errorTextLabel.Lines = 0;

					errorTextLabel.Frame = new CGRect (follow.Frame.X, topOffset, label.Frame.Width, errorTextLabel.Frame.Height);

					whiteBackground.AddSubview (errorTextLabel);

					topOffset += errorTextLabel.Frame.Height + Margin;

					follow.Frame = new CGRect (follow.Frame.X, topOffset, follow.Frame.Width, follow.Frame.Height);

					topOffset += follow.Frame.Height;

					follow.Enabled = true;
				}


				// Reached after success or an ordinary failure; resizes the card to the new
				// content.
				UpdateHeight (topOffset);
			};

			whiteBackground.AddSubview (follow);

			// On the same row as follow, just to its right.
			noThanks = new UIButton (new CGRect (follow.Frame.Right + Margin, topOffset, 160, 30));

			noThanks.AccessibilityLabel = "k_i_nothanks";

			VFormApplyLogic.ApplyButtonStyle (noThanks,StaticColors.GrayTextColor,StaticColors.ButtonTextColor, true);
			
			noThanks.SetTitle (Translation.Get ("Nee dank u"), UIControlState.Normal);

			// TouchDown closes the overlay as soon as the button is touched, without waiting for
			// release.
			noThanks.TouchDown += (sender, e) => {
				Cancel();
			};

			whiteBackground.AddSubview (noThanks);

			// Card height is the button row plus two margins, e.g. 74 + 30 + 24 = 128.
			topOffset += noThanks.Frame.Height + (2 * Margin);

			whiteBackground.Frame = new CGRect (new CGPoint (Margin, 100), new CGSize (Frame.Width - (2 * Margin), topOffset));

			whiteBackground.BackgroundColor = UIColor.White;

			AddSubview (whiteBackground);

			dismissView = Cancel;

			transparantView.AddGestureRecognizer (new UITapGestureRecognizer (Cancel));

			// One-shot timer: the overlay closes itself after 8 seconds unless the DIALOG case
			// stops the timer.
			dismissTimer = NSTimer.CreateScheduledTimer (8, false, timer => Cancel ());
		}

		/// <summary>
		/// Reached from the backdrop tap, the no-thanks button, the timer and ForceClose. It stops
		/// the timer, lifts the pause and removes the overlay.
		/// </summary>
		public void Cancel ()
		{
			if(dismissTimer != null)
				dismissTimer.Invalidate ();

			App.StayPaused = false;

			transparantView.RemoveFromSuperview ();

			dismissView = null;

			RemoveFromSuperview ();	

			theView = null;
		}

		/// <summary>
		/// Adds a handler beside Cancel on the no-thanks button; each call adds another.
		/// </summary>
		public void SetAnnulerenActie (System.Action annuleren)
		{
			if (noThanks != null) {
				noThanks.TouchDown += (sender, e) => {
					if (annuleren != null)
						annuleren ();
				};
			}
		}

		/// <summary>
		/// Takes the card as the last direct subview and resets its frame, then animates its bounds
		/// to h plus two margins: an h of 150 gives 174.
		/// </summary>
		public void UpdateHeight (nfloat h)
		{
			UIView whiteBackground = Subviews.LastOrDefault ();

			if (whiteBackground == null)
				return;

			CGRect bounds = Frame;

			bounds.Width = (Frame.Width - (2 * Margin));

			whiteBackground.Frame = Bounds;

			whiteBackground.Bounds = bounds;

			transparantView.Bounds = bounds;

			AnimationHelper.AnimateWithBounce (0.5, () => 
			                                  {
				whiteBackground.Bounds = new CGRect (new CGPoint (Margin, 0), new CGSize (Frame.Width - (2 * Margin), h + (2 * Margin)));
			});
		}
	}
}
