/*
 * Acts as a navigation controller's delegate that styles its bar and manages its buttons. The
 * constructor picks the Style (the one passed, else the one from settings) and builds the log-out,
 * home and back buttons. With a header it also starts a logo image load whose change event
 * restyles the bar. Before each screen, WillShowViewController sets its back, home or placeholder
 * bar items; after it, DidShowViewController calls ApplyTextStyling, which restyles the bar unless
 * a header image has fixed it and builds the title view. The static popup is shared by every
 * instance: InfoButtonClicked shows it the first time and, while it exists, hides it and opens the
 * information page.
 */
using System;
using System.Linq;
using UIKit;
using Foundation;
using ObjCRuntime;
using System.Collections.Generic;
using System.Threading.Tasks;
using CoreAnimation;
using CoreGraphics;
using MessageUI;
using Pelvedor.IoC;

namespace Pelvedor
{
	class DWNavigationControllerDelegate : UINavigationControllerDelegate
	{
		/// <summary>
		/// Static, so one popover is tracked across all instances; null means none is showing.
		/// InfoButtonClicked sets it and OpenInfo clears it.
		/// </summary>
		private static DWPopoverControl popup;
		UIBarButtonItem backButton;
		UIButton homeButton;
		UINavigationController navigationController;
		Style _style;
		public Style Style => _style;
		/// <summary>
		/// When set, BackButtonClicked hands the back tap to this animation instead of popping
		/// directly.
		/// </summary>
		CustomPushAnimation animationReference;
		/// <summary>
		/// fixedStyling turns true once the header loader reports an image, and from then on
		/// ApplyTextStyling no longer restyles the bar; appRoot hides the title text and keeps the
		/// back button off module screens.
		/// </summary>
		bool fixedStyling, appRoot, canShowAds;
		bool hasHeaderKlik;
        public bool IsRoot { get; }        

		public DWNavigationControllerDelegate (UINavigationController navigationController, bool appRoot, bool hasHeaderKlik, bool canShowAds, Style style = null)
		{
			this.canShowAds = canShowAds;
			this.appRoot = appRoot;
			var navigationBar = navigationController.NavigationBar;
			// The view only loads the header image; its OnImageChanged handler below is what
			// restyles the bar.
			var imageDownloader = new DWImageView ()
			{
				Frame = new CGRect (0, 0, 640, 128),
				DefaultImageUrl = ImageUtil.DEFAULT_IMAGE_URL,
				ShowDefaultImage = true
			};
            // A style passed in wins; otherwise the settings' style object is used when config
            // data exists, else _style stays null.
            _style = style;
            // If style is not been overriden then use style from settings
            if (_style == null && Config.GET_DATA () != null) {
				var settings = Config.GET_DATA ().Settings;
				switch (settings.Style) {
					// For the colourful setting the settings' StyleObject is overwritten with
					// colorful_basic before it is read; any other setting keeps whatever
					// StyleObject already holds.
					case Config.STYLE_COLORFULL:
						settings.StyleObject = Style.colorful_basic;
						break;
				}
				_style = settings.StyleObject;
			}

			// DWImageView's add accessor calls the handler at once with Image != null, so with no
			// image yet the bar is styled immediately and without animation. Later calls get true
			// for any non-null image, including the header.png default set below, which also sets
			// fixedStyling.
			imageDownloader.OnImageChanged += (object sender, bool isNotDefaultImage) => {
				if (isNotDefaultImage) {
					fixedStyling = true;
					UIView.Animate (0.3, () => {
						StyleNavigationBar (navigationBar, UpdateStatusBarTextColor, Style);
					});
				} else {
					StyleNavigationBar (navigationBar, UpdateStatusBarTextColor, Style);
				}
			};

			if (hasHeaderKlik) {
				// The default header image and the fade-in are only used when a style exists and
				// its navbar text colour is not "white".
				if (_style != null && _style.navbarTextColor != "white") {
					imageDownloader.FadeInAfterLoad = true;
					imageDownloader.DefaultImage = ResourceUtil.getImageAsset ("header.png");
				}
				// The configured logo is used unless it is blank, e.g. an empty LOGO_IMAGE falls
				// back to images/common/logonavbar.png.
				var cUrl = !String.IsNullOrWhiteSpace(Config.LOGO_IMAGE) ? Config.LOGO_IMAGE : "images/common/logonavbar.png";

				// The URL is assigned after a 20 ms delay, so the load starts after the
				// constructor has returned.
				Task.Delay (20).ContinueWith (_ => imageDownloader.ImageUrl = cUrl);
			}

			var logOut = UIKit.UIButton.FromType(UIButtonType.System);
			logOut.SetTitle(Config.LOGOUTGFX, UIControlState.Normal);
			logOut.Frame = new CGRect(0, 0, 80, 28);

			// A tap only logs, with a different message depending on whether the device can send
			// mail.
			logOut.TouchUpInside += (sender, e) => {
				if (MFMailComposeViewController.CanSendMail) {
					LogUtil.Log ("RSS Button clicked");
				} else {
					LogUtil.Log ("RSS Button clicked MailService not supported");
				}
			};
            homeButton = new UIButton (UIButtonType.Custom);
            
			// A 49×22 image button aligned left; a tap pops to the root screen.
			homeButton.SetImage (ResourceUtil.getImageAsset ("common/homebuttonnav.png"), UIControlState.Normal);
			homeButton.Frame = new CGRect (0, 0, 49, 22);
			homeButton.ContentMode = UIViewContentMode.Center;
			homeButton.TouchUpInside += HomeButtonClicked;

			this.homeButton.HorizontalAlignment = UIControlContentHorizontalAlignment.Left;

			var rightItems = new List<UIBarButtonItem> ();
			rightItems.Add (new UIBarButtonItem (logOut));
			// Only the screen on top now gets the log-out button; WillShowViewController replaces
			// the right items on screens shown later.
			navigationController.TopViewController.NavigationItem.RightBarButtonItems = rightItems.ToArray ();

			this.navigationController = navigationController;

			// Used by WillShowViewController as the left item of module screens when this is not
			// the app root.
			this.backButton = new UIBarButtonItem ("Zurück", UIBarButtonItemStyle.Plain, BackButtonClicked);
		}

		private static void OpenInfo ()
		{
			// Called only while popup is set, so the Hide call has an object to act on.
			AMLog.Debug ("Fähre");
			DWNavigationControllerDelegate.popup.Hide ();

			DWNavigationControllerDelegate.popup = null;

			ShowInfoPage ();
		}

		void ShowSettingsPage(string caption, bool boss)
		{
			// Pushed onto this delegate's own navigation controller, animated.
			SettingsPage sP = new SettingsPage (caption, boss);
			navigationController.PushViewController (sP, true);
		}

		static void ShowInfoPage ()
		{
			AMLog.Debug (Config.GET_DATA ().Settings.InformationText);

			// Requires config data. The drawer opens to 0.5, and the page is pushed on the current
			// tab only in the drawer's completion callback.
			InformationPage iP = new InformationPage (Config.GET_DATA().Settings.InformationText);
            ServiceLocator.Get<IRootController>().OpenDrawer(0.5, false, () => {
                ServiceLocator.Get<IRootController>().PushViewControllerOnCurrentTab(iP);
            });
        }

		/// <summary>
		/// Turns the home button into a large tap area across the bar, leaving 180 pt of the
		/// width free for other buttons.
		/// </summary>
		public void HookNavbarTouch (EventHandler touchEvent)
		{
			homeButton.Hidden = false;
			homeButton.Frame = new CGRect (0, 0, Device.DEVICE_WIDTH - 180, 64);
			homeButton.BackgroundColor = UIColor.FromPatternImage (new UIImage ("images/empty.png"));
			// The frame spans the device width minus 180 and is 64 tall. Each call adds the
			// handler to TouchDown again, so two calls run it twice per touch, besides the
			// TouchUpInside pop to root.
			homeButton.TouchDown += touchEvent;
		}

		private void HomeButtonClicked (object sender, EventArgs e)
		{
			navigationController.PopToRootViewController (true);
		}

		private void BackButtonClicked (object sender, EventArgs e)
		{
			
			// Order matters: a custom animation takes the tap first; otherwise a popover on the
			// visible screen is dismissed and the screen stays; only then is the screen popped.
			if (animationReference != null) {
				animationReference.PerformPopAnimation ();
			} else {
				if (this.navigationController.VisibleViewController is IPopOverCapable) {
					var popOver = (this.navigationController.VisibleViewController as IPopOverCapable).PopOver;
					if (popOver != null) {
						popOver.Dismiss (true);
						return;
					}
				}
				navigationController.PopViewController (true);
			}
		}

		public static void InfoButtonClicked (UIView sender)
		{
			// A second tap while the popup exists closes it and opens the information page instead
			// of showing it again.
			if (DWNavigationControllerDelegate.popup != null) {
				OpenInfo ();
				return;
			}
			// Loads the InformationView resource at a width of 235 and anchors the popover, arrow
			// up, in the sender's superview over a dimmed, blurred overlay.
			var View = ResourceUtil.getResourceViewWidth (NSBundle.MainBundle, "InformationView", new NSObject[0], 235);
            DWNavigationControllerDelegate.popup = new DWPopoverControl(sender.Superview, View, ArrowDirection.Up)
            {
                OverlayColor = UIColor.FromWhiteAlpha((nfloat)0,(nfloat)0.368),
                BlurEffect = UIKit.UIBlurEffectStyle.ExtraLight,
                Layout = DWPopoverControl.ShowOverlay
            };
            popup.ShowInView (null);
		}

		internal void UpdateStatusBarTextColor(UIColor navbarColor)
		{
			// The status bar background is derived from the bar colour, and FindBestTextColor
			// chooses white or black for it against a needed contrast of 4.5; the result goes to
			// the IStatusBarColoring service.
			var statusbarBgColor = navbarColor.ColorWithHueOffset (0, 0.2f, 0, 0.2f);
			var neededContrast = 4.5f;
			var statusColor = statusbarBgColor.FindBestTextColor (neededContrast, UIColor.White, UIColor.Black);
			ServiceLocator.Get<IStatusBarColoring> ().UpdateStatusBarTextColor (statusColor);
		}

		public static void StyleNavigationBar(UINavigationBar NavigationBar, Action<UIColor> UpdateStatusBarTextColor, Style style)
		{
			// With no style or no tiles, the basic style is used when any application's Work is a
			// StartViewController, else the moving style.
			if (style == null || String.IsNullOrWhiteSpace(style.tiles)) {
				var defaultFound = Config.GET_DATA ().Applications.FirstOrDefault (option => option.Work is StartViewController) != null;
				style = defaultFound ? Style.basic : Style.moving;
			}
            
			if (style.navbarBackground is NavbarBackground.Gradient) {
				// The two colours are rendered top to bottom into an image of screen width and bar
				// height, which becomes the bar background; this branch does not update the status
				// bar text colour.
				var gradient = new CAGradientLayer ();
                
				gradient.Frame = new CGRect (0, 0, Device.SCREEN_WIDTH, NavigationBar.Frame.Height);
				gradient.Colors = new CGColor[] { style.navbarTopColor.CGColor, style.navbarBottomColor.CGColor};
				UIGraphics.BeginImageContext(gradient.Bounds.Size);
				gradient.RenderInContext(UIGraphics.GetCurrentContext());
				var image = UIGraphics.GetImageFromCurrentImageContext();
				UIGraphics.EndImageContext();
				NavigationBar.SetBackgroundImage (image, UIBarMetrics.Default);
			} else if(style.navbarBackground is NavbarBackground.Image) {
				AMLog.Debug ("DWNavigationController", "SetBackground " + style.navbarBackgroundColor);
				var cUrl = ("/common/" + style.navbarBackgroundImage.ToImageCode()).ImgResource();

				var imageDownloader = new DWImageView () {
					DefaultImageUrl = ImageUtil.DEFAULT_IMAGE_URL
				};
				imageDownloader.FadeInAfterLoad = true;
				imageDownloader.ImageUrl = cUrl;

				// Subscribing calls the handler at once with whether an image is already there;
				// the status bar colour is updated on every call, with or without an image.
				imageDownloader.OnImageChanged += (object sender, bool isNotDefaultImage) => {
					if (isNotDefaultImage) {
						AnimationUtil.FadeInImageBehindContent(imageDownloader);
						NavigationBar.SetBackgroundImage(imageDownloader.Image, UIBarMetrics.Default);
					}
					UpdateStatusBarTextColor(style.navbarBackgroundColor.ColorWithHueOffset(0,0.2f,0,0.2f));
				};
                
				// A cached copy is shown as the low link, so a high-link image already loaded is
				// not replaced.
				imageDownloader.SetImage(ImageChainMode.Low, ImageUtil.GetCacheOrDefaultImage(cUrl));
			} else {
				AMLog.Debug ("DWNavigationController", "SetBackground " + style.navbarBackgroundColor);
				NavigationBar.BarTintColor = style.navbarBackgroundColor;
				UpdateStatusBarTextColor(style.navbarBackgroundColor.ColorWithHueOffset(0,0.2f,0,0.2f));
			}
		}

		private static void StyleNavigationBarOldStyle(UINavigationBar NavigationBar, string backgroundImage, Style style)
		{
			var imageDownloader = new DWImageView () {
				DefaultImageUrl = ImageUtil.DEFAULT_IMAGE_URL
			};
			imageDownloader.FadeInAfterLoad = true;
			imageDownloader.ImageUrl = backgroundImage;

			// Without an image URL the bar gets a bundled background: navigationbackground2.png
			// for colour class "1" or "gray", else the moving style's image.
			if (backgroundImage != null) {
				imageDownloader.OnImageChanged += (object sender, bool isNotDefaultImage) => {
					if (isNotDefaultImage) {
						AnimationUtil.FadeInImageBehindContent(imageDownloader);
						NavigationBar.SetBackgroundImage(imageDownloader.Image, UIBarMetrics.Default);
					}
				};

				imageDownloader.SetImage(ImageChainMode.Low, ImageUtil.GetCacheOrDefaultImage(backgroundImage));
			} else {
				var rint = style.navbarColorClass;
				UIImage img;
				if (rint == "1" || rint == "gray") {
					img = ResourceUtil.getImageAsset ("navigationbackground2.png");
				} else {
					img = ResourceUtil.getImageAsset (Style.moving.navbarBackgroundImage);
				}

				NavigationBar.SetBackgroundImage (img, UIBarMetrics.Default);
			}
		}

		internal void ApplyTextStyling()
		{
			if (Style != null) {
				// Once a header image has fixed the styling, restyling here is skipped so it is
				// not overwritten.
				if (fixedStyling == false)
					StyleNavigationBar (navigationController.NavigationBar, UpdateStatusBarTextColor, Style);

				if (appRoot) {
					// A clear foreground colour keeps the root screen's title text invisible.
					navigationController.NavigationBar.TitleTextAttributes = new UIStringAttributes () { 
						Font = UIFont.FromName ("Helvetica", 17),
						ForegroundColor = UIColor.Clear
					};
				} else {
					var imageDownloader = new DWImageView ()
					{
						DefaultImageUrl = ImageUtil.DEFAULT_IMAGE_URL,
						ShowDefaultImage = true
					};

					if (Style.navbarColorClass != "clear") {
						// Both branches restyle the bar, and the immediate call on subscription
						// restyles it right away, possibly a second time after the call above.
						imageDownloader.OnImageChanged += (object sender, bool isNotDefaultImage) => {
							if (isNotDefaultImage) {
								StyleNavigationBar (navigationController.NavigationBar, UpdateStatusBarTextColor, Style);
							} else {
								StyleNavigationBar (navigationController.NavigationBar, UpdateStatusBarTextColor, Style);
							}
						};
					}

					// A title view that is already IPopOverCapable is left in place.
					if (navigationController.VisibleViewController.NavigationItem.TitleView is IPopOverCapable) {
						imageDownloader.Hidden = true;
					} else {
						if (String.IsNullOrWhiteSpace (navigationController.VisibleViewController.Title)) {
							// Without a title the style's title image is shown, wrapped in a
							// DWTitleHolder.
							imageDownloader.ImageUrl = Style.navbarTitleImage.ImgResource ();

							navigationController.VisibleViewController.NavigationItem.TitleView = new DWTitleHolder (imageDownloader);
						} else {
							var textUiview = new UIView();

							navigationController.VisibleViewController.NavigationItem.TitleView = textUiview;
							// The label's width comes from the loader's fitting size at 36 pt
							// high, while its container is 200 × 36.
							var imgSize = imageDownloader.SizeThatFits(new CGSize(float.MaxValue, 36));
							textUiview.Bounds = new CGRect(0,0, 200, 36);

							var label = new UILabel () {
								TextColor = Style.navbarTextColor.FitColorToBackground(Style.navbarBackgroundColor) ,
								Text = navigationController.VisibleViewController.Title,
								Font = UIFont.FromName("AppleSDGothicNeo-Regular", 28),
								TextAlignment = UITextAlignment.Center,
								Frame = new CGRect (0, 0, imgSize.Width, 36)
							};
							textUiview.AddSubview (label);
						}
					}
				}
			}
		}

		private static void PopupMenu(UIView location)
		{
		}


		internal bool Animating
		{
			set {
				if (value) {
					// Removing from the highest index down keeps the lower indices valid; index 0
					// is kept, e.g. with 4 subviews indices 3, 2 and 1 are removed.
					var count = this.navigationController.NavigationBar.Subviews.Count()-1;
					for (var i = count; i>0; i--) {
						this.navigationController.NavigationBar.Subviews [i].RemoveFromSuperview ();
					}
				} else {
					foreach (var item in this.navigationController.VisibleViewController.NavigationItem.RightBarButtonItems) {
						item.Enabled = true;
					}
				}
			}
		}

		public override void WillShowViewController (UINavigationController navigationController, UIViewController viewController, bool animated)
		{
			// Screens whose type name starts with the test menu's name are shown without
			// animation.
			bool isTest = viewController.ToString ().StartsWith("PelvedorCommon.TestMenuViewController");

			if (isTest)
            	animated = false;

			if (viewController is ModuleViewController && !(viewController is MenuViewController) && appRoot == false) {
				viewController.NavigationItem.LeftBarButtonItem = backButton;
			}

            // The system back button is hidden on every screen; module screens get the custom back
            // item above instead.
            viewController.NavigationItem.SetHidesBackButton(true, animated);
            // Each screen gets a new bar item wrapping the same home UIButton; only a stack of at
            // most one controller shows it, deeper screens get an empty placeholder.
            var homeButton = new UIBarButtonItem(this.homeButton);
            var empty = new UIBarButtonItem(new UIImageView());

            if (this.navigationController.ViewControllers.Length <= 1)
            {
                viewController.NavigationItem.SetRightBarButtonItems(new[] { homeButton }, animated);
            }
            else
            {
                viewController.NavigationItem.SetRightBarButtonItems(new[] { empty }, animated);
            }
		}

        public override void DidShowViewController(UINavigationController navigationController, UIViewController viewController, bool animated)
        {
            // Runs after every shown screen, so the title view and styling follow each navigation.
            ApplyTextStyling ();
        }

        protected override void Dispose(bool disposing)
        {
            homeButton.Dispose();
            backButton.Dispose();
            
            base.Dispose(disposing);
        }
    }
}
