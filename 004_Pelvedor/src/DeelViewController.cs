/*
 * Builds a share screen from values in its item: a header, a read-only text view and four stacked
 * buttons for Twitter, Facebook, mail and the app store. ViewDidLoad reads the share texts into
 * fields, creates and styles each button, and wires its action. The Twitter and store actions are
 * set up through one ActivityFunctionWrapper while the screen loads. The Facebook button makes a
 * new wrapper on each tap, and the mail button opens a mail composer. Util.LayoutViews runs last
 * and moves the four buttons into a top-aligned vertical stack.
 */
using System;

using Valvonix.Lib.Ui;

using UIKit;
using CoreGraphics;

using MessageUI;
using Foundation;

namespace Pelvedor
{
	[Widget("Deel")]
	class DeelViewController : WidgetBase
	{

		/// <summary>
		/// Filled in ViewDidLoad from the item. The text fields are turned from null into empty
		/// strings, so the mail composer and share calls never get null text.
		/// </summary>
		string twitterBericht;
		string emailOnderwerp;
		string emailBericht;
		string facebookShareUrl;
		UILabel headerLabel;
		UITextView overSollevanTextView;
		UIButton twitterButton;
		string appUrl;

		/// <summary>
		/// The button frames below use the same 278 by 46 size as literals.
		/// </summary>
		const float BUTTONWIDTH = 278;
		const float BUTTONHEIGHT = 46;
		const float PADDING = 12f;
		const float TOP_OFFSET = 64f*2f;
		/// <summary>
		/// Static readonly, so each text is read from AppText once, when the class is first used.
		/// </summary>
		static readonly string headerText = AppText.DeelHeaderText;
		static readonly string overSollevanText = AppText.DeelSollevanText;
		static readonly string navigationBarTitle = AppText.DeelNavigationBarTitleText;
		static readonly string twitterTitle = AppText.DeelTwitterTitleText;
		static readonly string facebookTitle = AppText.DeelFacebookTitleText;
		static readonly string storeTitle = AppText.DeelStoreTitleText;
		static readonly string mailTitle = AppText.DeelMailTitleText;
		
		/// <summary>
		/// The item argument is not stored here; the share values are read later through the base
		/// class's Item.
		/// </summary>
		public DeelViewController(ApplicationItem item)
		{		

		}		

		public DeelViewController()
		{

		}

		public DeelViewController(IntPtr ptr) : base(ptr)
		{

		}

		/// <summary>
		/// Puts the title under the image. The insets come from the frames the title label and
		/// image view have at the time of the call. For a 30 by 30 image and an 18 high title, the
		/// title insets are top 10, left -30 and bottom -(15 + 9 + 5) = -29. The image insets are
		/// top -18 and bottom 9, with a right inset of minus the title width.
		/// </summary>
		void CenterButtonAndImageWithSpacing(UIButton button)
		{
			var insets = new UIEdgeInsets(10,10,10,10);
			button.HorizontalAlignment = UIControlContentHorizontalAlignment.Center;
			button.VerticalAlignment = UIControlContentVerticalAlignment.Center;
			button.ContentEdgeInsets = insets;

			// lower the text and push it left so it appears centered
			//  below the image
			CGSize titleSize = button.TitleLabel.Frame.Size;
			CGSize imageSize = button.ImageView.Frame.Size;
			button.TitleEdgeInsets = new UIEdgeInsets(10, - imageSize.Width, - (imageSize.Height/2 + titleSize.Height / 2 + 5), 0);
			

			// raise the image and push it right so it appears centered
			//  above the text
			titleSize = button.TitleLabel.Frame.Size;
			button.ImageEdgeInsets = new UIEdgeInsets( - (titleSize.Height), 0, titleSize.Height/2, - titleSize.Width);
		}

		public override void ViewDidLoad()
		{			
			base.ViewDidLoad();

			// The header sits 12 points in from the top and sides and is 80 high. Lines = 0 lets
			// long text wrap onto as many lines as fit.
			headerLabel = new UILabel(new CGRect(PADDING,PADDING, layoutView.Bounds.Width-PADDING*2, 80))
                                          { Text = headerText, Lines = 0, TextColor = UIColor.Black, Font = UIFont.BoldSystemFontOfSize(16) };

			// Starts at y = 12 + 80 + 12 = 104 under the header and is 120 high. The text is
			// read-only, and every data detector type is enabled, so addresses and numbers in it
			// become tappable.
			overSollevanTextView = new UITextView(new CGRect(PADDING,PADDING+80+PADDING, layoutView.Bounds.Width-PADDING*2, 120))
			{ Text = overSollevanText, TextColor = UIColor.Black, Font = UIFont.SystemFontOfSize(13), Editable = false, BackgroundColor = UIColor.White, DataDetectorTypes = UIDataDetectorType.All };

			overSollevanTextView.Frame = new CGRect (overSollevanTextView.Frame.X, overSollevanTextView.Frame.Y, overSollevanTextView.Frame.Width, overSollevanTextView.Frame.Height);

			layoutView.AddSubview(headerLabel);
			layoutView.AddSubview(overSollevanTextView);

			var appIcon = ApplicationConfiguration.Instance.Settings.Icon;

			appUrl = AppUrl;
			
			twitterBericht = AppTwitterBericht??"";
			emailOnderwerp = AppEmailOnderwerp??"";
			emailBericht = AppEmailBericht??"";
			facebookShareUrl = FacebookShareUrl??"";

			// The starting y values are 248, 294, 352 and 410, each 58 apart (46 high plus a 12
			// gap). Util.LayoutViews replaces them at the end of ViewDidLoad.
			twitterButton = new UIButton(new CGRect(0, PADDING+80+PADDING+120+PADDING*2, 278, 46));
			twitterButton.SetTitle (twitterTitle, UIControlState.Normal);
			twitterButton.SetTitleColor(UIColor.White, UIControlState.Normal);
			twitterButton.SetBackgroundImage(this.UiImage("twitter.png", 0, 25, 12, 25), UIControlState.Normal) ;
			twitterButton.BackgroundColor = UIColor.Clear;
			twitterButton.SetImage(UIImage.FromFile("Twitter-Icon.png"), UIControlState.Normal);
			twitterButton.Font = UIFont.SystemFontOfSize(15);
			twitterButton.SetTitleColor(UIColor.White, UIControlState.Highlighted);

			CenterButtonAndImageWithSpacing(twitterButton);

			
			// This one wrapper has the Twitter button as its parent. It gets the tweet text and
			// app icon now, and later the store address.
			var returnActivity = new ActivityFunctionWrapper(){Parent = twitterButton};

			returnActivity.Tweet(twitterBericht, appIcon);

			var facebookButton = new UIButton(new CGRect(0,PADDING+80+PADDING+120+12+46+12, 278, 46));
			facebookButton.SetTitle (facebookTitle, UIControlState.Normal);
			facebookButton.SetTitleColor(UIColor.White, UIControlState.Normal);
			facebookButton.SetTitleColor(UIColor.White, UIControlState.Highlighted);
			facebookButton.SetBackgroundImage(this.UiImage("facebook.png", 0, 25, 12, 25), UIControlState.Normal);
			facebookButton.SetImage(UIImage.FromFile("Facebook-Icon.png"), UIControlState.Normal);
			facebookButton.Font = UIFont.SystemFontOfSize(15);
			
			// Each tap makes a fresh wrapper, parented to the Facebook button, and passes it the
			// Facebook link, which falls back to the app address.
			facebookButton.TouchUpInside += (sender, e) => 
			{ 
				var returnActivityCocoa = new ActivityFunctionWrapper(){Parent = facebookButton};
				returnActivityCocoa.FaceBook(facebookShareUrl);
			};

			var mailButton = new UIButton (new CGRect(0,PADDING+80+PADDING+120+12+46+12+46+12, 278, 46));
			mailButton.SetTitle (mailTitle, UIControlState.Normal);
			mailButton.SetTitleColor(UIColor.White, UIControlState.Normal);
			mailButton.SetBackgroundImage(this.UiImage("email.png", 0, 25, 12, 25), UIControlState.Normal);
			mailButton.SetImage(UIImage.FromFile("Email-Icon.png"), UIControlState.Normal);
			mailButton.Font = UIFont.SystemFontOfSize(15);
			mailButton.SetTitleColor(UIColor.White, UIControlState.Highlighted);
			mailButton.TouchUpInside += ShareThroughMail;


			var storeButton = new UIButton (new CGRect(0,PADDING+80+PADDING+120+12+46+12+46+12+46+12, 278, 46));
			storeButton.SetTitle (storeTitle, UIControlState.Normal);
			storeButton.Font = UIFont.SystemFontOfSize(15);
			// Util.LayoutViews overwrites this tag when it writes the alignment tags onto the four
			// buttons.
			storeButton.Tag = 2;
			storeButton.SetTitleColor(UIColor.White, UIControlState.Normal);
			storeButton.SetBackgroundImage(this.UiImage("appstore.png", 0, 25, 12, 25), UIControlState.Normal);
			storeButton.SetImage(UIImage.FromFile("Appstore-Icon.png"), UIControlState.Normal);

			storeButton.SetTitleColor(UIColor.White, UIControlState.Normal);
			storeButton.SetTitleColor(UIColor.White, UIControlState.Highlighted);

			CenterButtonAndImageWithSpacing(storeButton);
			// A null app address becomes an empty string before the URL is built.
			storeButton.TouchUpInside += (sender, e) => UIApplication.SharedApplication.OpenUrl(NSUrl.FromString(appUrl ?? ""));

			returnActivity.AppStore(appUrl);

			layoutView.AddSubview (twitterButton);
			layoutView.AddSubview (facebookButton);
			layoutView.AddSubview (mailButton);
			layoutView.AddSubview (storeButton);

			// Runs after the text view is added to layoutView, because its superview is passed in.
			UIHelper.AddFadingEdges (overSollevanTextView, overSollevanTextView.Superview);

			setupTopBar ();
			setupNavigation ();

			// Stacks the four buttons top-aligned, each directly under the one before. The padding
			// is 12 on the left, right and bottom and 0 on top.
			Util.LayoutViews (layoutView.Bounds, new DWPadding (PADDING, 0, PADDING, PADDING), (HorizontalAlignments.Center | VerticalAlignments.Top), twitterButton, facebookButton, mailButton, storeButton);
		}

		/// <summary>
		/// What the screen shares, from its item: the app's address, the tweet's text, the mail's
		/// subject and text and the link shared on Facebook.
		/// </summary>
		string AppUrl { get { return Item?["AppUrl"]; } }

		string AppTwitterBericht { get { return Item?["TwitterBericht"]; } }

		string AppEmailOnderwerp { get { return Item?["EmailOnderwerp"]; } }

		string AppEmailBericht { get { return Item?["EmailBericht"]; } }

		/// <summary>
		/// When the item has no FacebookShareUrl, the app address is shared instead.
		/// </summary>
		string FacebookShareUrl { get { return Item?["FacebookShareUrl"] ?? AppUrl; } }

		/// <summary>
		/// The navigation bar shows the screen's title.
		/// </summary>
		void setupTopBar ()
		{
			Title = navigationBarTitle;
		}

		/// <summary>
		/// The navigation bar shows, with its back button.
		/// </summary>
		void setupNavigation ()
		{
			// Shows the bar without animation; without a navigation controller, nothing happens.
			if (NavigationController != null)
				NavigationController.SetNavigationBarHidden (false, false);
		}

		/// <summary>
		/// Opens a composer with the stored subject and a plain-text body (false means not HTML).
		/// If the device cannot send mail, shows the AppText failure message instead.
		/// </summary>
		internal void ShareThroughMail(object o, EventArgs e)
		{
			if(MFMailComposeViewController.CanSendMail)
			{
				var controller = new MFMailComposeViewController();
				
				controller.SetSubject(emailOnderwerp);
				controller.SetMessageBody(emailBericht, false);
				controller.Finished += (oc, args) => { 
						// Dismissal is queued on the main thread, and the error check runs right
						// after queuing, so the error alert can be shown while the composer is
						// still closing.
						InvokeOnMainThread(delegate{args.Controller.DismissViewController(true, null);});
					if(args.Error != null)
						UIHelper.ShowMessageToUser("Mail fout", "Er is een fout opgetreden bij het verzenden van je bericht", "OK", this);};
				
					InvokeOnMainThread(() => PresentViewController(controller, true, null));
				
				
			} else {

				UIHelper.ShowMessageToUser(AppText.DeelMailFailTitle, AppText.DeelMailFailMessage, AppText.DeelMailFailButton, this);
				
			}
		}
	}
}
