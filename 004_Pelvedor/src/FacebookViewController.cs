/*
 * Shows a Facebook wall as a list of messages. AMSetupControls requests the user info and the
 * posts feed for the id configured under ASAFBIID and subscribes to UpdateFailed, which CleanUp
 * removes again. DrawCell binds each FacebookTableCell and routes its comments tap to a
 * FacebookComments drill-down and its link tap to OpenURL. MakeHeaderInfo builds the table header
 * from a cover image, the profile picture, the name and a follow link.
 */
using System;
using Pelvedor.Controls;
using UIKit;
using Foundation;
using System.Drawing;
using Pelvedor.API;
using FacebookModel;
using Valvonix.Signature.Touch;
using CoreGraphics;
using CoreAnimation;
using Pelvedor.SuperPin;

namespace Pelvedor
{
	[Widget ("Facebook", false, "Facebook")]
	[Preserve (AllMembers = true)]
	class FacebookViewController :BaseList<WallMessage, FacebookTableCell>
	{
		User userInfo;
		UIView likeButton;
		DWImageView userImage;
		DWFrameLayout containerView;
		DWFrameLayout infoView;
		bool LoadedSomething;
		IDataSource userRequest = null;
		bool ViewIsVisible = false;
		bool askLikePending;
		
		#region implemented abstract members of BaseList
		public override bool CanBeMaster { get { return false; } }

		public override void ViewDidLoad() {
			IgnorePager = true;
			ListTableView.SeparatorColor = Colors.ListSeparator.UIColor;
			base.ViewDidLoad ();
		}

		public override void ViewWillDisappear(bool animated) {
			base.ViewWillDisappear(animated);
			ViewIsVisible = false;
			(Application.SingleAppDelegate as AppDelegate).MaakFacebookComposeButtonZichtbaar(false);
			(Application.SingleAppDelegate as AppDelegate).MaakRevealToggleButtonZichtbaar(true);
		}

		public override void ViewWillAppear(bool animated) {
			base.ViewWillAppear(animated);

			// On appear, MaakFacebookComposeButtonZichtbaar gets true and
			// MaakRevealToggleButtonZichtbaar gets false; ViewWillDisappear passes the opposite
			// values.
			ViewIsVisible = true;
			(Application.SingleAppDelegate as AppDelegate).MaakFacebookComposeButtonZichtbaar(true);
			(Application.SingleAppDelegate as AppDelegate).MaakRevealToggleButtonZichtbaar(false);

		}

		protected override void AMSetupControls ()
		{
			base.AMSetupControls();

			// Reset so that GetData fills a new source through the ref argument.
			userRequest = null;
			AddInfoView (new User () { id = "YOUR_FACEBOOK_PAGE_ID", first_name = "Pelvedor", picture_url = "http://media.example/clients/data/173/logo/screenshot-512px.png" }, false);
			Manager.GetData (10, "user/i/" + ConfigManager.GetValueForKey ("ASAFBIID"), ref userRequest);
			
			
			// Subscribed before the feed request starts, so a failure of that request is reported.
			Manager.UpdateFailed += HandleDataSourceUpdateFailed;
			// 010 is the decimal 10, as C# has no octal literals. The query appended is the
			// ASAFBQUERY language value.
			Manager.GetData (010, "feed/posts/" + ConfigManager.GetValueForKey ("ASAFBIID") + "?" + ReturnValueForLanguageKey ("ASAFBQUERY"), ref dataSource);
		}

		void HandleDataSourceUpdateFailed(object sender, UnhandledExceptionEventArgs e) {
			// The event may arrive on any thread, so stopping the spinner and showing the empty
			// message run on the main thread.
			InvokeOnMainThread (delegate {
				StopLoadAnimation();	
				ShowEmptyMessageView("Geen daten, probeer het opnieuw");
				Console.WriteLine("dis failed");
			});


		}

		internal override void CleanUp() {

			(Application.SingleAppDelegate as AppDelegate).MaakFacebookComposeButtonZichtbaar(false);
			Manager.UpdateFailed -= HandleDataSourceUpdateFailed;
			base.CleanUp();
		}

		public void DoAskToLike() {

			RateApp.AskForRateOnYourWall();
		
		
		} 

	

		/// <summary>
		/// Assigning Data rebuilds the cell's layout. The callbacks are set on every bind, so a
		/// reused cell always reports to this controller.
		/// </summary>
		internal override void DrawCell(WallMessage item, UITableViewCell cell, Foundation.NSIndexPath indexPath) {
			(cell as FacebookTableCell).Data = item;
			(cell as FacebookTableCell).OnReagerenClick = OnReagerenClick;
			(cell as FacebookTableCell).OpenUrlAction = OpenDetail;
		}

		private void OpenDetail (string link, WallMessage item) {

			// The detail address is built from the messageurl language value with the message id
			// as messageid; the link itself is passed as the first argument.
			OpenURL (link, "Facebook",String.Format("{0}?messageid={1}", ReturnValueForLanguageKey ("messageurl"), item.id));
		}

		private void OnReagerenClick (FacebookTableCell cell, WallMessage message) {
			
			FacebookCommentsView facebookCommentsView = null;
			// The callback sets the header before the comments view is shown. SetSearchQuery below
			// needs the callback to have run by the time DrillDownWidget returns, as
			// facebookCommentsView is null until then.
			DrillDownWidget ("FacebookComments",
			                 (viewController, navController) => {
				
				facebookCommentsView = viewController as FacebookCommentsView;
				facebookCommentsView.SetHeaderInfo (message);
				
				return true;
			});
			facebookCommentsView.SetSearchQuery(String.Format("message/comments/all/{0}?{1}", message.id, ReturnValueForLanguageKey ("COMMENTSQUERY")));
		}

		void AddFacebookAcountInfo (User user, DWFrameLayout parentView, CGRect rect)
		{
			LayoutTemplate template = new LayoutTemplate();
			var margin = 10;
			
			var PROFILE_PIC_WIDTH = 100;
			// Sets infoView, which addFacebookButton later puts its link into, so this must run
			// first.
			infoView = parentView.FrameLayout (width: (int)rect.Width);

			user.Size = new AMSize() {Height = PROFILE_PIC_WIDTH, Width = PROFILE_PIC_WIDTH};
			// The 100-point profile picture sits 10 from the left at y -40 (-50 + 10), so it rises
			// 40 points above the info row. The name box starts at 120, to the right of it.
			user.Point = new AMPoint() {X=margin, Y=PROFILE_PIC_WIDTH * -0.5f +margin};
			
			var picture_url = String.Format ("http://graph.facebook.com/{0}/picture?width={1}&height={1}", user.id, PROFILE_PIC_WIDTH);
			userImage = infoView.Image (user.Size.Width, user.Size.Height, left: user.Point.X, top: (int)user.Point.Y, imageURL: picture_url, loadingImageName: "occaslogojuli16.png");
			var viewOfUserName = infoView.FrameLayout (width: 130, height: 35, top: 4, left: PROFILE_PIC_WIDTH + margin + 10);
			var labelOfUserName = viewOfUserName.Text (width: "100%", height: "100%", text: user.name);
			
			
			
		}

		/// <summary>
		/// Runs only once the cover has an image. h is the image height, at least 100; w first
		/// takes the image width, at least the view width, and when w equals h, h becomes the view
		/// width. w is then set to width / imageWidth * (imageWidth + 100). A 640x300 image on a
		/// 320-point view gives h 300 and w 370, centred at x -25. A nonzero yOffset lifts and
		/// shortens the image by a third of it.
		/// </summary>
		void LayoutCover(DWImageView cover, UIView coverHolder, int yOffset) {
			if (cover.ImageView.Image != null) {
				var image = cover.ImageView.Image;
				var w = image.Size.Width;
				var h = image.Size.Height;
				
				var width = View.Bounds.Width;
				var height = 100f;
				
				if (image.Size.Height > height) {
				} else {
					
					h = 100;
				}
				if (image.Size.Width > width) {
				} else {
					w = width;
				}
				
				if (w == h) {
					h = width;
				}
				
				w = (width / image.Size.Width) * (image.Size.Width + 100);
				
				if (yOffset != 0) {
					
					h -= (float)yOffset / 3;
					
				}
				
				cover.ImageView.Frame = new CGRect (width/2-w/2, 0 - (float)yOffset / 3, w, h);
			}
		}

		void MakeHeaderInfoWithCover (User user)
		{
			// The defaults below are filled in only after the header is built, so they serve later
			// readers of user.Size and user.Point, not this header.
			MakeHeaderInfo (user, true);
			
			
			if (user.Size == null) {
				user.Size = new AMSize () {
					Height = 200,
					Width = 200
				};
			}
			
			if (user.Point == null) {
				user.Point = new AMPoint () {
					X = 0,
					Y = 0
				};
			}
			
			
			MakeManualEasyScrollViewOffsetHandler ();
			
		}
		private void MakeHeaderInfo (User user, bool realUser)
		{
			
			
			var view = new DWFrameLayout ();
			
			userInfo = user;
			
			var rect = new CGRect (0, 0, Container.Frame.Width, HEADER_HEIGHT);
			var superview = view.FrameLayout (rect);
			
			
			DWImageView cover;
			DWScalableView coverHolder = superview.ScalableView (stretchFactor: 1);
			coverHolder.ResizeIfNeeded = true;
			
			cover = coverHolder.Image (imageURL: user.cover_url??"", 
			                           width: (int)rect.Width,
			                           height: 200, loadingImageName: "bannerDefault.png");
			cover.ResizeIfNeeded = true;
			cover.ScaleImage = true;
			// Lays the cover out when its image arrives, then removes itself so later loads do not
			// lay it out again.
			cover.ImageLoaded = ((sender, isNotDefaultImage) => {
				LayoutCover(cover, coverHolder, 0);
				
				cover.ImageLoaded = null;
				
			});

			// Also laid out now, for an image already present before the handler fires.
			LayoutCover(cover, coverHolder, 0);
			
			
			
			AddFacebookAcountInfo (user, superview, rect);
			
			addFacebookButton(infoView);
			
			ListTableView.TableHeaderView = view;
			View.BackgroundColor = UIColor.Clear;
			
		}
		
		void addFacebookButton(DWFrameLayout infoView) {
			
			
			// The strip sits 21 points down at x 116, right of the profile picture, and a touch
			// view covers it fully.
			containerView = infoView.FrameLayout(width: (int)View.Bounds.Size.Width-115, top: 21, height: 25, left: 116);
			var touchView = containerView.TouchView(
				width: (int)View.Bounds.Size.Width-115, top: 0, height: 25, left: 0);
			
			var touchHandler = new TouchHandler();
			// Acts when the touch ends (isDown false), opening the configured id's profile through
			// the fb URL scheme.
			touchHandler.WhenItIsNotCancelled = (h,t,e, isDown) => {
				if (!isDown) {
					string facebookId = ConfigManager.GetValueForKey("ASAFBIID");
					
					UIApplication.SharedApplication.OpenUrl(new NSUrl(String.Format("fb://profile/{0}", facebookId)));
				} 
			};
			touchView.Touch = touchHandler.Touch;
			
			
			var line = containerView.FrameLayout(width: (int)View.Bounds.Size.Width-115, top: 21, height: 25, left: 116);
			

			line.AddSubview(new UIImageView(UIImage.FromBundle("ban.png").ScaleTo(18)));
			
			
			var text = containerView.Text("Volg ons op Facebook", width: (int)View.Bounds.Size.Width-150, height: 25, left: 20, centerVertically: true);
			text.TextColor = UIColor.Blue;
			text.Font = UIFont.SystemFontOfSize(7);
		}
		
		#endregion
	}
}
