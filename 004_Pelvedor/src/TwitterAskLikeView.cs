/*
 * Shows a dimmed overlay with a white card that asks the user to follow a Twitter account. Follow
 * awaits AFHTwitter.FollowUser. On success it records the follow with App.API, shows a thank-you,
 * and then fetches the profile picture to place beside the text; on failure it shows the error and
 * enables follow again. In both cases the buttons move below the new content and UpdateHeight
 * animates the card to fit. Tapping the backdrop or no thanks closes the overlay; there is no
 * timer, and a static weak reference lets ForceClose close the view built last.
 */
using System;
using System.Linq;
using UIKit;
using CoreGraphics;
using CoreAnimation;
using Foundation;
using Consument.iOS;

using TaskAgent = Pelvedor.AppDelegate;
namespace Pelvedor
{
	class TwitterAskLikeView : UIView
	{
		const float Margin = 12;

		public UIButton noThanks;

		Action dismissView;

		/// <summary>
		/// Weak, so ForceClose reaches the view built last without keeping it alive.
		/// </summary>
		static WeakReference theView;

		/// <summary>
		/// What runs the overlay's work on the main thread.
		/// </summary>
		TaskAgent engine {
			// The app delegate, reached through the TaskAgent alias, runs the profile-image work
			// on the UI thread.
			get { return TaskAgent.Instance; }
		}

		public static void ForceClose ()
		{
			if (theView != null && theView.IsAlive) {
				TwitterAskLikeView view = (TwitterAskLikeView)theView.Target;
				if (view != null) {
					view.Cancel ();
				}
			}
		}

		public  TwitterAskLikeView(CGRect rect, string profilePic, string screen_name, string user_id, string tekst, TwitterTimeLineViewController parent) : base(rect)
		{
			LayoutMargins = UIEdgeInsets.Zero;
			
			BackgroundColor = UIColor.Clear;

			// The shadow is on the whole overlay rather than on the card.
			Layer.ShadowOpacity = 0.8f;

			Layer.ShadowColor = StaticColors.TextColor.CGColor;

			Layer.ShadowOffset = new CGSize (1, 1);

			Layer.ShadowRadius = 3;

			theView = new WeakReference (this);

			UIView transparantView = new UIView (Frame);

			transparantView.UserInteractionEnabled = true;

			transparantView.BackgroundColor = StaticColors.WidgetBorderColor.ColorWithAlpha (0.5f);

			AddSubview (transparantView);

			UIView whiteBackground = new UIView (new CGRect (Margin, 0, Frame.Width - (2 * Margin), 0));

			whiteBackground.BackgroundColor = UIColor.White;			
			
			UILabel label = new UILabel(new CGRect(Margin, 0, whiteBackground.Frame.Width - (2 * Margin),0));
			
			label.Text =Translation.Get(tekst);
			
			label.Font = StaticFonts.HelveticaFont(15);
			
			label.LineBreakMode = UILineBreakMode.WordWrap;
			
			label.Lines = 0;

			label.SizeToFit();
			
			label.Frame = new CGRect(new CGPoint(Margin,Margin),label.Frame.Size);
			
			whiteBackground.AddSubview(label);
			
			// A label ending at 52 puts the buttons at 76, two margins below it.
			float topOffset = (float)label.Frame.Bottom + Margin + Margin; 
			
			UIButton follow = new UIButton(new CGRect(Margin, topOffset, 80,30));

			follow.AccessibilityLabel = "k_t_follow";

			VFormApplyLogic.ApplyButtonStyle (follow, StaticColors.TwitterFollow, StaticColors.ButtonTextColor, true);
			
			follow.SetTitle (Translation.Get("Ik volg"), UIControlState.Normal);
			
			follow.TouchUpInside += async (sender, e) => 
			{
				// Disabled during the await so that a second tap cannot start another follow.
				follow.Enabled = false;

				topOffset = (float)(label.Frame.Bottom + Margin) + Margin;
					
				// The card width less three margins: a 320 wide overlay gives 284.
				System.nfloat width = Frame.Width - (2*Margin) - Margin;

				var result = await AFHTwitter.FollowUser(screen_name);

				if (result.Item1)
				{
					App.API.User_Follow_Fanpage(user_id,"TWITTER", null);
				}

				if(result.Item1)
				{
					UILabel messageLabel = new UILabel(new CGRect(Margin*2, topOffset, width, 200));
					
					// Item2 is handed to Translation.Get together with the text that holds
					// %VERSION%.
					messageLabel.Text = Translation.Get("U volgt %VERSION%", result.Item2);
					
					messageLabel.Font = StaticFonts.HelveticaFont(14);
					
					messageLabel.TextAlignment = UITextAlignment.Center;
					
					messageLabel.TextColor = StaticColors.TwitterFollow;
					
					messageLabel.LineBreakMode = UILineBreakMode.WordWrap;
					
					messageLabel.Lines = 0;
					
					messageLabel.SizeToFit();

					messageLabel.Frame = new CGRect(messageLabel.Frame.X, messageLabel.Frame.Y,width,messageLabel.Frame.Height);
					
					whiteBackground.AddSubview(messageLabel);
					
					UITextView msgContent = new UITextView (new CGRect (Margin*2,messageLabel.Frame.Bottom + Margin, width, label.Frame.Height));
					
					msgContent.Text = Translation.Get ("Bedankt voor het volgen!");
					
					msgContent.Font = StaticFonts.MediumStandardFont;
					
					msgContent.TextAlignment = UITextAlignment.Center;
					
					msgContent.TextColor = StaticColors.TextColor;
					
					msgContent.ScrollEnabled = false;

					msgContent.UserInteractionEnabled = false;
					
					whiteBackground.AddSubview (msgContent);
				
					topOffset += (float)msgContent.Frame.Height + Margin;

					follow.Frame = new CGRect(follow.Frame.X, topOffset, follow.Frame.Width, follow.Frame.Height);

					// Item3 is used to look up the profile image, and the callback's work is
					// dispatched to the UI thread through engine.
					AFHTwitter.TwitterProfileImageUrl (result.Item3, delegate(string url, bool success, bool fromFile) {

						engine.DispatchOnUIThread(()=>{	

							if(success)
							{
								try
								{
									// An 80 by 80 image at x 32 under the message, made round by a
									// corner radius of half its width; the text view is then moved
									// to its right.
									DWImageView profileImageView = new DWImageView(new CGRect(20+Margin,messageLabel.Frame.Bottom + Margin,80,80));
									
									profileImageView.Layer.CornerRadius = 40;
									
									profileImageView.Layer.MasksToBounds = true;
									
									profileImageView.Layer.BorderWidth = 1.5f;
									
									profileImageView.Layer.BorderColor = StaticColors.TextColor.CGColor;
									
									profileImageView.Image = new UIImage (url);
									
									whiteBackground.AddSubview (profileImageView);
									
									msgContent.Frame = new CGRect(new CGPoint(profileImageView.Frame.Right + Margin,messageLabel.Frame.Bottom + Margin),new CGSize(width - profileImageView.Frame.Right - Margin,profileImageView.Frame.Height));
									
									topOffset+=50;
									
								}
								catch{}
							}
							else
							{
								// On failure, the failed request for profilePic is cleared from
								// the HTTP handler.
								App.Current.HttpMessageHandler.ClearFailedRequest(profilePic);
							}
						});
						
					});
				}
				else
				{
					// The error label is sized to its text and placed at topOffset; follow moves
					// under it and is enabled again.
					UILabel errorTextLabel = new UILabel(new CGRect(follow.Frame.X, topOffset, label.Frame.Width, 80));

					errorTextLabel.Text = result.Item2;
					
					errorTextLabel.Font = StaticFonts.HelveticaFont(13);

					errorTextLabel.SizeToFit();

					errorTextLabel.TextColor = StaticColors.ErrorColor;

					errorTextLabel.LineBreakMode = UILineBreakMode.WordWrap;
					
					errorTextLabel.Lines = 0;

					errorTextLabel.Frame = new CGRect(follow.Frame.X, topOffset, label.Frame.Width, errorTextLabel.Frame.Height);

					whiteBackground.AddSubview(errorTextLabel);

					topOffset += (float) errorTextLabel.Frame.Height + Margin;

					follow.Frame = new CGRect(follow.Frame.X, topOffset, follow.Frame.Width, follow.Frame.Height);
				
					follow.Enabled = true;
				}

				// AddSubview on a view that is already in the card brings it to the front.
				whiteBackground.AddSubview (follow);
				
				// No thanks moves to the follow row, and topOffset then adds that row plus two
				// margins.
				noThanks.Frame = new CGRect(follow.Frame.Right + Margin, topOffset, 160 ,30);

				topOffset += (float)noThanks.Frame.Height + 2 * Margin;
				
				UpdateHeight(topOffset);
			};

			whiteBackground.AddSubview (follow);

			noThanks = new UIButton(new CGRect(follow.Frame.Right + Margin, topOffset, 160, 30));

			noThanks.AccessibilityLabel = "k_t_nothanks";

			VFormApplyLogic.ApplyButtonStyle (noThanks,StaticColors.GrayTextColor,StaticColors.ButtonTextColor, true);
			
			noThanks.SetTitle (Translation.Get ("Nee dank u"), UIControlState.Normal);
			noThanks.TouchDown += (sender, e) => {
				Cancel();
			};

			whiteBackground.AddSubview(noThanks);

			topOffset += (float)noThanks.Frame.Height + 2 * Margin;
			
			// The card starts at y 100 with a height of topOffset.
			whiteBackground.Frame = new CGRect(new CGPoint(Margin,100), new CGSize(Frame.Width - (2*Margin) , topOffset));
			
			whiteBackground.BackgroundColor = UIColor.White;
			
			AddSubview(whiteBackground);

			dismissView = Cancel;

			transparantView.AddGestureRecognizer (new UITapGestureRecognizer (Cancel));
		}

		/// <summary>
		/// Adds a handler beside Cancel on no thanks; each call adds another.
		/// </summary>
		public void SetAnnulerenActie (Action annuleren)
		{
			if (noThanks != null) {
				noThanks.TouchDown += (sender, e) => {
					if (annuleren != null)
						annuleren ();
				};
			}
		}

		/// <summary>
		/// Removing the overlay takes the backdrop and the card with it, as both are its subviews.
		/// </summary>
		public void Cancel()
		{
			dismissView = null;

			RemoveFromSuperview ();	

			theView = null;
		}

		public void UpdateHeight(nfloat h)
		{
			// Relies on the backdrop being the first direct subview and the card the last. The
			// card's bounds animate to h plus one margin, so an h of 150 gives 162.
			UIView transparantView = Subviews.FirstOrDefault ();

			UIView whiteBackground = Subviews.LastOrDefault ();

			if (transparantView == null || whiteBackground == null)
				return;

			CGRect bounds = Frame;

			bounds.Width = (Frame.Width - (2 * Margin));

			whiteBackground.Frame = Bounds;

			whiteBackground.Bounds = bounds;

			transparantView.Bounds = bounds;

			AnimationHelper.AnimateWithBounce (0.5, () => 
			                                  {
				whiteBackground.Bounds = new CGRect (new CGPoint (Margin, 0), new CGSize (Frame.Width - (2 * Margin), h + (1 * Margin)));
			});
		}

		/// <summary>
		/// Removes the no-thanks button from the card, if it is set.
		/// </summary>
		void dif()
		{
			if(noThanks != null)
				noThanks.RemoveFromSuperview ();
		}
	}
}
