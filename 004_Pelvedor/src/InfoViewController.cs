/*
 * Builds the info screen. It has a "powered by" row whose label and logo open the customer's site
 * (or a default one), a settings list of five buttons, and an image fixed near the bottom.
 * ReadItem must run first, because the logo and the site links depend on the fields it fills. The
 * settings buttons open the terms and privacy screens, mail a complaint log, open the FAQ, or show
 * a debug view. The debug view merges log files on a background thread, adds device and user
 * details, and filters the formatted JSON before it is shown. MailLog is static so other code can
 * mail the device logs from any presenting controller.
 */
using System;
using System.Runtime.CompilerServices;
using System.Drawing;

using UIKit;
using CoreGraphics;

using Valvonix.Lib.Ui;

using System.Collections.Generic;
using System.Threading;
using Foundation;

using Valvonix.Lib.Base;

namespace Pelvedor
{
	[Widget("AppInfo")]
	class InfoViewController : WidgetBase
	{
		/// <summary>
		/// The settings container is BUTTONHEIGHT * 6 = 264 high; the logo row is 66 high.
		/// </summary>
		const float BUTTONHEIGHT = 44;
		const float PELVEDOR_LOGO_HEIGHT = 66;
		const float PELVEDOR_BUTTONS_HEIGHT = PELVEDOR_LOGO_HEIGHT;

		public InfoViewController()
		{

		}
		
		public InfoViewController(IntPtr ptr) : base(ptr)
		{

		}
		

		string headerText;
		string overSollevanText;
		string klantUrl;
		string validKlantUrl;
		string klantLogo;
		bool isWhitelabel;

		DWLinearLayout poweredView;

		DWImageView appIcon;

		UILongPressGestureRecognizer holdRecognition;

		/// <summary>
		/// Set to true when a long press ends in AddDebugPressHandler.
		/// </summary>
		bool showDebugInfo;

		public override void ViewDidLoad()
		{
			base.ViewDidLoad();
			// Must run before the views below: klantLogo is read at once, and ReadItem's fallback
			// keeps it from being null.
			ReadItem();

			var poweredFullView = new DWLinearLayout(new CGRect(0, 0, View.Frame.Width, PELVEDOR_LOGO_HEIGHT), Orientation.Horizontal);

			var poweredTextView = new DWLinearLayout(new CGRect(0, 0, 0, PELVEDOR_LOGO_HEIGHT), Orientation.Vertical);

			var poweredLabel = new DWLabel(new CGRect(0, 21, 130, 20), "Powered by PELVEDOR", 13, UIFontWeight.Medium, UIColor.White, UITextAlignment.Left, 0, UILineBreakMode.WordWrap);

			var pelvedorWebsiteLabel = new DWLabel(new CGRect(0, 0, 130, 20), "www.vendor.example", 13, UIFontWeight.Medium, UIColor.White, UITextAlignment.Left, 0, UILineBreakMode.WordWrap){
				TouchUpInside = delegate(object sender, EventArgs e) {
									Console.WriteLine("tekstaap CLICKED!");
									// Uses the default site when the customer address is missing
									// or is not a well-formed absolute URI. The address replaces
									// {0} in the analytics label template before the event is
									// recorded.
									var pelvedorWebsite = string.IsNullOrWhiteSpace(validKlantUrl) ? "http://www.vendor.example" : klantUrl;
									if(AnalyticsPixel.Instance != null) //Entire pelvedor can't exist without an instance, but for the remote chance....
										AnalyticsPixel.Instance.RecordAnalyticsEvent(StatCategory.ExitApp, AnalyticsPixel.Instance.StatLabelTemplate.Replace("{0}", pelvedorWebsite));
									
									TryOpenURLExternal(pelvedorWebsite, false);
				}
			};

			// A logo given as a web address first shows the bundled logo; the download below
			// replaces it.
			var pelvedorLogoView = new DWImageView(new CGRect(0, 0, 66f, PELVEDOR_LOGO_HEIGHT), klantLogo.StartsWith("http") ? "pelvedor_logo.png" : klantLogo, null){
				TouchUpInside = delegate(object sender, EventArgs e) {
									var pelvedorWebsite = string.IsNullOrWhiteSpace(validKlantUrl) ? "http://www.vendor.example" : klantUrl;
									if(AnalyticsPixel.Instance != null) //Entire pelvedor can't exist without an instance, but for the remote chance....
										AnalyticsPixel.Instance.RecordAnalyticsEvent(StatCategory.ExitApp, AnalyticsPixel.Instance.StatLabelTemplate.Replace("{0}", pelvedorWebsite));
									
									TryOpenURLExternal(pelvedorWebsite, false);
									Console.WriteLine("mivorioie image clicked!");
				}
			};

			if(klantLogo.StartsWith("htt"))
				UIHelper.LoadImage(klantLogo.Replace(" ", "%20")).WithContinuation(t => {
					pelvedorLogoView.Image = t.Result ?? UIHelper.Image("pelvedor_logo.png");
					pelvedorLogoView.ScaleImageToSize(44);
				}).HandleErrors();
			else
				pelvedorLogoView.ScaleImageToSize(44);

			var settings = new DWLinearLayout(new CGRect(0, 0, View.Frame.Width, BUTTONHEIGHT * 6), Orientation.Vertical);

			var settingsLabel = new DWLabel(new CGRect(0, 0, View.Frame.Width, 44), "Instellingen", 18, UIFontWeight.Medium, UIColor.Black, UITextAlignment.Left, 0, UILineBreakMode.WordWrap);

			var labels = new[] { "Gebruiksvoorwaarden", "Privacybeleid", "Problemen?", "FAQ", "Informatie"};

			for(var i = 0; i < labels.Length; i++)
			{
				// Copied because the for loop shares one i across all its passes. Each handler
				// would otherwise see i after the loop, which is 5, and match no case.
				var j = i;
				var btn = new DWButton(new CGRect(0, 0, View.Frame.Width, BUTTONHEIGHT), labels[i], 15, UIFontWeight.Regular, UIColor.Black,
				                       UITextAlignment.Center, 0, UILineBreakMode.MiddleTruncation, null, false, UIColor.White, Widget);

				btn.TouchUpInside += delegate(object sender, EventArgs e) {
				// The index follows the order of labels: 0 terms, 1 privacy, 2 problem mail, 3
				// FAQ, 4 debug info.
				switch(j)
				{
                                case 0:
                                        new ServiceConditionsPalFrontController(Widget).LaunchAsWindow();
                                        break;
                                case 1:
                                        new PrivacyCookiesViewController(Widget).LaunchAsWindow();
                                        break;
                                case 2:
                                        ProblemThroughMail(btn, new EventArgs());
                                        break;
                                case 3:
                                        PushManager.LaunchFaq();
                                        break;
                                case 4:
                                        DisplayDebugInfo(btn, new EventArgs());
					break;
                                }
				};

				UIHelper.AddLine(btn);
				settings.AddSubview(btn);				
			}

			// Starts 64 points down and takes the rest of layoutView's height;
			// AutoresizingMask.All lets it follow layoutView's size.
			var poweredFullViewScroller = new UIScrollView(new CGRect(0, 64, layoutView.Bounds.Width, layoutView.Bounds.Height - 64))
			                                  { BackgroundColor = layoutView.BackgroundColor, Frame = new CGRect(0, 64, layoutView.Bounds.Width, layoutView.Bounds.Height - 64), AutoresizingMask = UIViewAutoresizing.All};
			poweredTextView.AddSubview(poweredLabel);
			poweredTextView.AddSubview(pelvedorWebsiteLabel);

			poweredFullView.AddSubview(poweredTextView);
			poweredFullView.AddSubview(pelvedorLogoView);

			layoutView.AddSubview(poweredFullViewScroller);

			poweredFullViewScroller.AddSubview(poweredFullView);
			poweredFullViewScroller.AddSubview(settings);
			poweredFullViewScroller.AddSubview(settingsLabel);

			// Scrollable height is 264 + 66 + 120 = 450 points.
			poweredFullViewScroller.ContentSize = new CGSize(layoutView.Bounds.Width, BUTTONHEIGHT*6 + PELVEDOR_BUTTONS_HEIGHT + 120);

			// The two linear layouts arrange their children here; Util.LayoutViews then positions
			// the three blocks at the end.
			poweredFullView.LayoutVertical();
			settings.LayoutVertical();

			// Added to layoutView rather than the scroller, so it does not scroll. With a layout
			// height of 568, the scroller is 504 high and the image spans y 471 to 537.
			var otherAppsLogo = new DWImageView(new CGRect(0, poweredFullViewScroller.Bounds.Height - PELVEDOR_LOGO_HEIGHT / 2, layoutView.Bounds.Width, PELVEDOR_LOGO_HEIGHT), "pelvedor_overige_apps.png", Widget);
			layoutView.AddSubview(otherAppsLogo);

			// Added to the navigation bar when there is one, otherwise to the screen's view.
			var label = new DWLabel(new CGRect(0, 20.5f, View.Bounds.Width, 44), "Info", 18, UIFontWeight.Regular, UIColor.White, UITextAlignment.Center, 0, UILineBreakMode.WordWrap);
			navigationBar.AddSubview(label);

			// The subscription is kept in LifeTime, so it is held for as long as the screen holds
			// that list.
			LifeTime.Add(poweredFullViewScroller.Subscribe(23, KeyboardStateChange));

			Util.LayoutViews (poweredFullViewScroller.Bounds, new DWPadding (12f, 24f), new DWAlignment (), poweredFullView, settingsLabel, settings);
		}

		/// <summary>
		/// Mails the device logs at Complaint level, which also thanks the user after a successful
		/// send.
		/// </summary>
		internal void ProblemThroughMail (object sender, EventArgs e)
		{
			InfoViewController.MailLog (System.Log.Level.Complaint, this);
		}

		/// <summary>
		/// A 7.5 second press with no movement, after three taps, on the view's superview, so the
		/// view must already have a superview. Began adds a splash screen over this screen; Ended
		/// sets showDebugInfo.
		/// </summary>
		void AddDebugPressHandler (UIView view)
		{
			holdRecognition = new UILongPressGestureRecognizer( a => {
				
				SplashScreenNewViewController splashController = null;
				if(a.State == UIGestureRecognizerState.Began)
				{
					 splashController=new SplashScreenNewViewController(true,null);
					UIHelper.AddViewController(splashController, this, Dummy.Value);

				}
				else if(a.State == UIGestureRecognizerState.Ended )
				{
					if(splashController != null)
					splashController.RemoveAndClean();

					showDebugInfo = true;
				}
			});
			holdRecognition.MinimumPressDuration = 7.5;
			holdRecognition.AllowableMovement = 0.0f;
			holdRecognition.NumberOfTapsRequired = 3;
			view.Superview.AddGestureRecognizer(holdRecognition);
		}

		/// <summary>
		/// Builds a mail from the device logs with SystemInformation.Summary. On success
		/// (ErrorCode.NONE) all logs are deleted, and for Complaint level the user is thanked. When
		/// no message can be made, the picker is null and nothing is shown.
		/// </summary>
		public static void MailLog (Log.Level level, UIKit.UIViewController presentLevel)
		{
			var picker  = Log.DeviceMemory.GetMailMessage(level, SystemInformation.Summary,null,null, ec => {
				if (ec == ErrorCode.NONE) {
					Log.DeviceMemory.DeleteAllLogs();
					if(level == Log.Level.Complaint)
						UIHelper.ShowMessageToUser("Uw reactie is verzonden", "Bedankt voor uw reactie", "Sluiten", Dummy.Value);
				}
			});
			
			if (picker != null) {
				presentLevel.PresentViewController (picker, true, null);
				picker.Delegate = new ComplaintViewDelegate(picker);
			}
		}

		/// <summary>
		/// Covers layoutView under the status bar with a read-only text view and four buttons.
		/// SLUITEN removes all five views. WISSEN deletes the logs and tints itself red. VERWERK
		/// flushes the logs on a background thread and then tints itself green. EMAIL mails the
		/// logs at Debug level.
		/// </summary>
		void DisplayDebugInfo (object sender, EventArgs e)
		{
			var logTextView = UIHelper.AddTextView (new CGRect (0, Statusbar.Height, layoutView.Bounds.Width, layoutView.Bounds.Height - Statusbar.Height), "", layoutView, UIColor.White);
			logTextView.TextColor = UIColor.Black;
			logTextView.Selectable = false;
			logTextView.Editable = false;

			var btnSave = UIHelper.AddButton (new CGRect(10, Statusbar.Height+10, 70, 44), UIColor.DarkGray.Dim(1), "EMAIL", layoutView);

			var btnClose = UIHelper.AddButton (new CGRect(layoutView.Bounds.Width-80, Statusbar.Height+10, 70, 44), UIColor.DarkGray.Dim(1), "SLUITEN", layoutView);

			var btnClear = UIHelper.AddButton (new CGRect(layoutView.Bounds.Width-80, Statusbar.Height+10+44, 70, 44), UIColor.DarkGray.Dim(1), "WISSEN", layoutView);

			var btnSend = UIHelper.AddButton (new CGRect(10, Statusbar.Height+10+44, 70, 44), UIColor.DarkGray.Dim(1), "VERWERK", layoutView);

			btnClose.TouchUpInside += (sender1, e1) => { layoutView.RemoveSubview(logTextView); btnSave.RemoveFromSuperview(); btnClear.RemoveFromSuperview(); btnSend.RemoveFromSuperview(); btnClose.RemoveFromSuperview(); };
			
			btnClear.TouchUpInside += (s, ea) => { Log.DeviceMemory.DeleteAllLogs(); InvokeOnMainThread(() => ((UIButton)s).BackgroundColor = UIColor.Red.Dim(0.5f)); };

			btnSend.TouchUpInside += (s, ea) => { var t = new Thread(() => { Log.FlushLogsOnMainThread(); 
				InvokeOnMainThread(() => ((UIButton)s).BackgroundColor = UIColor.Green.Dim(0.5f)); });
			        t.IsBackground = true;
				t.Start(); };
			            

			btnSave.TouchUpInside += (s, ea) => MailLog(Log.Level.Debug, this);

			// All log work runs off the main thread, and every text update is sent back to the
			// main thread. The Log folder itself is subtracted from the directory list, so only
			// the entries under it are appended to the temporary log.
			new Thread(() =>
			           {
				logTextView.InvokeOnMainThread(delegate {logTextView.Text = "Verwerken van logbestanden";} );
				var dirs = Top.Folders.Data.GetDirectories (Top.SubDir.Log).Subtract(Top.Folders.Data.Log);
				foreach(var file in dirs)
				{

					Log.AppendTempLog(Json.CreateFromFileName(Top.Folders.Data.Log.CombineFile(file))).HandleErrors();
					// Copied so each queued text update shows the name from its own pass.
					var global = file;
					logTextView.InvokeOnMainThread(delegate {logTextView.Text = "Verwerken van logbestand " + global;} );
				}

				var text=(RCData)Lg.List.GetAsJson();
				var user = UserSettings.User ?? new User();
				

				// With no log JSON, a new empty record is used so the $ keys can still be written.
				if(text==null)
					text = RCData.New;

				text["$App"]="{0} {1}".Build(SystemInformation.AppName, SystemInformation.AppVersion);
				text["$Device"]=SystemInformation.DeviceName;
				text["$OS"]=SystemInformation.IOSVersion;
				text["$Cultuur"]=Locale.Current;
				text["$Bundle"]=DWInfo.BundleID;
				text["$whitelabel"] = isWhitelabel;
				text["$id"] = user.Id;
				text["$klant"] = klantUrl;
				text["$instance"] = UIHelper.GetInstanceId();
				
				// Each user setting becomes a "key = value" line ending in "\n\r".
				var dict = (Dictionary<string,string>)Lg.UserSettings.GetEntry(Lg.UserSettings.Service.user);
				string toString = "";

				foreach(var entry in dict.Keys)
				{
					toString+=entry+" = "+dict[entry] + "\n\r";
				}

				text["$user"] = toString;

				var sb = new System.Text.StringBuilder();
				var str = text.Format();

				// Lines that start with "[" after trimming are dropped when they contain "Dim",
				// "Error" or "Information" in quotes. All other lines are kept in order.
				using(var strr = new System.IO.StringReader(str))
				{
					string line;
					while((line = strr.ReadLine()) != null)
					{
						if(line.Trim().StartsWith("["))
						{
							if(line.Contains("\"Dim\"") || line.Contains("\"Error\"") || line.Contains("\"Information\""))
								continue;
						}

						sb.AppendLine(line);
					}
				}

				logTextView.InvokeOnMainThread(delegate {logTextView.Text = sb.ToString();} );
				}).Start();
		}

		
		
		/// <summary>
		/// The customer's texts, site and logo from the screen's item (the vendor's logo when it
		/// names none); a site that is no web address is not opened.
		/// </summary>
		void ReadItem()
		{
			headerText = Item?["HeaderText"];
			overSollevanText = Item?["Text"];
			klantUrl = Item?["KlantUrl"];
			// Only a well-formed absolute URI counts. An address without a scheme gives null, and
			// the links then open the default site.
			validKlantUrl = Uri.IsWellFormedUriString(klantUrl, UriKind.Absolute) ? klantUrl : null;
			klantLogo = Item?["KlantLogo"] ?? "pelvedor_logo.png";
			// True only for "true" in any letter case; a missing value gives false.
			isWhitelabel = string.Equals(Item?["Whitelabel"], "true", StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>
		/// The screen, as the views it makes know it.
		/// </summary>
		WidgetBase Widget { get { return this; } }

		/// <summary>
		/// The bar over the screen: the navigation bar, else the screen's view.
		/// </summary>
		UIView navigationBar { get { return (UIView)NavigationController?.NavigationBar ?? View; } }

		/// <summary>
		/// What the screen follows while it lives (ended when it goes).
		/// </summary>
		List<IDisposable> LifeTime { get; } = new List<IDisposable>();

		/// <summary>
		/// Opens the address outside the app (in the device's browser).
		/// </summary>
		void TryOpenURLExternal(string url, bool inApp)
		{
			IOSOpenUrl.Open(url);
		}

		void KeyboardStateChange (int s)
		{
			
		}
	}
}
