/*
 * Uses the iOS Accounts and Twitter frameworks to pick a device Twitter account and to follow,
 * unfollow or check following of a screen name, and shows one account's timeline as a list with
 * follow prompts around it. TwitterAccessIOS.GetAccountWithAccess asks for access, lets the user
 * choose an account from an action sheet and passes it to a callback on the main thread; Follow
 * and DoesFollow send signed requests with that account and report back on the main thread.
 * TwitterTimeLineViewController creates a TwitterDataUserManager for the item's username, and that
 * manager's completion or failure handler copies the tweets into Data and reloads the table. Each
 * appearance rebuilds the title view, the info strip and a bottom follow button, whose taps lead
 * through DoFollow and AskToFollowUser. TwitterCustomCell holds the views of one tweet row, filled
 * by BindData from DrawCell.
 */
using System;
using UIKit;
using System.Collections.Generic;
using Foundation;
using System.Linq;
using CoreGraphics;
using Newtonsoft.Json.Linq;

using TaskAgent = Pelvedor.AppDelegate;
namespace Pelvedor
{
	internal static class TwitterAccessIOS
	{
		/// <summary>
		/// True only on iOS 6 or later and when the compose controller reports that a tweet can be
		/// sent; earlier systems get false without touching the Twitter framework.
		/// </summary>
		public static bool CanDoIOSTwitter {
			get {
				if (UIDevice.CurrentDevice.CheckSystemVersion (6, 0)){
					return Twitter.TWTweetComposeViewController.CanSendTweet;
				}
				return false;
			}
		}

		/// <summary>
		/// True when the account store already lists at least one Twitter account; a null result
		/// from FindAccounts makes the null-conditional comparison false, and so does any system
		/// before 6.0.
		/// </summary>
		public static bool AskedAccessBefore {
			get{
				if (UIDevice.CurrentDevice.CheckSystemVersion (6, 0)) {
					var accountStore = new Accounts.ACAccountStore ();
					return accountStore.FindAccounts (accountStore.FindAccountType (Accounts.ACAccountType.Twitter))?.Length > 0;
				}
				return false;

			}
		}


		/// <summary>
		/// The callback gets null when access is refused, otherwise the account the user picked
		/// from an action sheet. When access is granted but the store has no accounts, onResult is
		/// not called at all.
		/// </summary>
		public static void GetAccountWithAccess(Action<Accounts.ACAccount> onResult){
			Accounts.ACAccountStore accountStore = new Accounts.ACAccountStore ();
			Accounts.ACAccountType accountType = accountStore.FindAccountType (Accounts.ACAccountType.Twitter);


			accountStore.RequestAccess (accountType, null, (bool granted, Foundation.NSError error) => {
				// The whole result, including the alert and the sheet, is handled on the main
				// thread through RunAsyncOnMainThread, because UIKit views are created here.
				TaskAgent.Instance.RunAsyncOnMainThread(() => {
					if (!granted) {
						AlertHelper.HandleOkButtonPress (null, null, "Niet toegelaten", "U staat Pelvedor niet toe om namens u te posten. U kunt dit wijzigen in de instellingen van uw persoonlijke Twitter account. Deze staan onder twitter.com/settings/applications", "Instellingen openen");
						onResult(null);
					} else {
						Accounts.ACAccount[] arrayOfAccounts = accountStore.FindAccounts (accountType);

						if (arrayOfAccounts.Length > 0) {

							// The last account is the default, so a dismissal that picks no
							// account still returns one.
							nint selectedIndex = arrayOfAccounts.Length-1;
							List<string> accountsList = new List<string> ();
							for (int i = 0; i < arrayOfAccounts.Length; i++) {
								Accounts.ACAccount account = arrayOfAccounts [i];
								accountsList.Add (account.Username);
							}
							UIKit.UIActionSheet sheet = UIKit.UIActionSheet.Create (
								                            "Scheel actief?",
								                            accountsList.ToArray (),
								                            "Annuleren",
								                            null,
								                            "Kanaal aanpassen");
							// Only buttons 0 and 1 get the scenario's link colour.
							sheet.SetButtonTextColor (ApplicationScenario.DefaultApplicationScenario.GetColorFor (ColorUsage.Link).ToUIColor (), 0);
							sheet.SetButtonTextColor (ApplicationScenario.DefaultApplicationScenario.GetColorFor (ColorUsage.Link).ToUIColor (), 1);


							// ButtonClicked records the tapped index here, and WillDismiss reads
							// it afterwards.
							nint btnSelected = 0;
							sheet.ButtonClicked += (s, e) => {
								btnSelected = e.ButtonIndex;
							};
							// The choice is applied through RunDelayedOnMainThread. For example,
							// with three accounts, tapping button 1 sets selectedIndex to 1, while
							// an index of 3 or higher keeps the default of 2.
							sheet.WillDismiss += (obj, args) => TaskAgent.Instance.RunDelayedOnMainThread( ()=>{
								// Only an index below the number of usernames counts as a choice
								// of account.
								if(btnSelected < accountsList.Count ){
									selectedIndex = btnSelected;
								}
								var account = arrayOfAccounts [selectedIndex];
								onResult (account);
							});

							// The sheet is shown in the app delegate's window, so the delegate
							// must be the TaskAgent (AppDelegate) type for the cast to yield a
							// window.
							sheet.ShowInView ((UIApplication.SharedApplication.Delegate as TaskAgent).window);
						}

					}
				});
			});
		}

		/// <summary>
		/// POSTs to friendships/create or friendships/destroy with the chosen account. onResult
		/// gets (true, null) on status 200, (false, text) when a non-200 body is JSON with an
		/// "error" value, and (false, null) for no account, a transport error, an empty body or a
		/// body that cannot be parsed.
		/// </summary>
		public static void Follow(string screenName, bool follow, Action<bool, string> onResult){
			TwitterAccessIOS.GetAccountWithAccess (account => {
				if (account == null) {
					onResult (false, null);
				} else {


                    // For example, follow = true gives LaunchHelper.TwitterUrl +
                    // "/1.1/friendships/create.json"; follow = false gives ".../destroy.json".
                    String tmp = LaunchHelper.TwitterUrl + "/1.1/friendships/" + (follow ? "create" : "destroy") + ".json";
                    NSDictionary parameters = new NSDictionary("follow", true, "screen_name", screenName);
                    var request = new Twitter.TWRequest (NSUrl.FromString (tmp), parameters, Twitter.TWRequestMethod.Post);
					request.Account = account;
					request.PerformRequest ((responseData, urlResponse, nserror) => {

						// A transport error or a missing HTTP response counts as failure, with no
						// message.
						if (nserror != null || urlResponse == null) {
							TaskAgent.Instance.RunAsyncOnMainThread (() => {
								onResult (false, null);
							});
						} else {
							// Any status other than 200 counts as failure; only then is the body
							// read for an error text.
							if(urlResponse.StatusCode!=200){
								var dataString = responseData.ToString();
								if (String.IsNullOrEmpty (dataString)) {
									TaskAgent.Instance.RunAsyncOnMainThread(() => {
										onResult (false, null);
									});
								} else {
									// A body that isn't JSON is reported without error text.
									String error = null;
									try {
										var ji =  Newtonsoft.Json.Linq.JObject.Parse(dataString);
										// A missing "error" key leaves error null through the
										// null-conditional.
										error = ji.GetValue ("error")?.Value<String>();
									} catch (Newtonsoft.Json.JsonReaderException) {
										error = null;
									}
									TaskAgent.Instance.RunAsyncOnMainThread (() => {
										onResult (false, error);
									});
								}
							}else{
								TaskAgent.Instance.RunAsyncOnMainThread (() => {
									onResult (true, null);
								});
							}

						}
					});
				}
			});
		}

		/// <summary>
		/// GETs friendships/show.json for target_screen_name with the chosen account. It reports
		/// true only when the raw response text contains "following":true; no account, a transport
		/// error or a missing response report false.
		/// </summary>
		public static void DoesFollow(string screenName, Action<bool> onResult){
			TwitterAccessIOS.GetAccountWithAccess (account => {
				if (account == null) {
					onResult (false);
				} else {
                    NSDictionary parameters;
						String tmp = LaunchHelper.TwitterUrl + "/1.1/friendships/show.json";
                        parameters = new NSDictionary("target_screen_name", screenName);

					var request = new Twitter.TWRequest (NSUrl.FromString (tmp), parameters, Twitter.TWRequestMethod.Get);
					request.Account = account;

					request.PerformRequest ((responseData, urlResponse, nserror) => {

						if (nserror != null || urlResponse == null ) {
							TaskAgent.Instance.RunAsyncOnMainThread (() => {
								onResult (false);
							});
						} else {
							// This is a plain substring test, not a JSON parse, so a body spelled
							// with a space after the colon, or any error body, yields false.
							var followingState = responseData.ToString ().Contains ("\"following\":true");
							TaskAgent.Instance.RunAsyncOnMainThread (() => {
								onResult (followingState);
							});
						}
					});
				}
			});
		}
	}

	/// <summary>
	/// Preserve(AllMembers = true) tells the Xamarin linker to keep every member of this class.
	/// </summary>
	[Foundation.Preserve(AllMembers = true)]
	internal class TwitterTimeLineViewController : BaseList<Tweet, TwitterCustomCell>
	{
		/// <summary>
		/// A strip 60 points high at the top, hidden until the first update completes;
		/// RefreshInfoView fills it and RefreshControls lays an overlay on its first subview.
		/// </summary>
		UIView infoView;
		/// <summary>
		/// The manager whose tweets are shown. It is set on each completion and cleared by
		/// pull-to-refresh; DataManagerUpdateFailed reads it to decide whether older data can stay.
		/// </summary>
		TwitterDataUserManager twitterDatasource;
		/// <summary>
		/// Keyed by Twitter username. An entry marks the account as followed in the title view and
		/// suppresses the follow button in DidSelectRow.
		/// </summary>
		Dictionary<string, UIImage> twitterFollowIcons = new Dictionary<string, UIImage> ();
		bool ViewIsVisible=false;
		/// <summary>
		/// Set in ViewWillAppear from twitterFollowIcons and read by RefreshInfoView to decide
		/// whether to add the "Volg mij?" page.
		/// </summary>
		bool doesFollow=false;

		/// <summary>
		/// The row used to measure the rows by.
		/// </summary>
		TwitterCustomCell cell;

		/// <summary>
		/// The timeline being loaded; it becomes the data source when it has loaded.
		/// </summary>
		TwitterDataUserManager loadingDatasource;

		/// <summary>
		/// Set when what the screen shows may be older than the account (a failed update, a follow).
		/// </summary>
		internal bool HasNewerRevision { get; set; }

		/// <summary>
		/// Starts loading the item's account's timeline unless it is loading or loaded already;
		/// force loads it anew.
		/// </summary>
		void LoadDataIfNeeded (bool force = false)
		{
			// A manager that already exists is kept, so the calls from AMSetupControls and from
			// ViewWillAppear start only one load; only DidPullDown passes force.
			if (loadingDatasource != null && !force)
				return;
			// The new manager reports to UpdateComplete or DataManagerUpdateFailed, and both of
			// those move their work to the main thread.
			loadingDatasource = new TwitterDataUserManager (Item.TwitterUsername);
			loadingDatasource.OnUpdateCompleted += UpdateComplete;
			loadingDatasource.OnUpdateFailed += DataManagerUpdateFailed;
		}

		internal static readonly string TWITTER_USER_URL = AMPath.AddPathComponent ("https://twitter.com", ApplicationContext.Instance.ConfigInfo.ApiVersion);
		public override void ViewDidLoad ()
		{
			base.ViewDidLoad ();
			AMSetupControls ();
		}
			
		/// <summary>
		/// Builds, in order, the hidden info strip, the transparent empty-state container and the
		/// measuring cell, then runs the base setup. PullToRefreshControl and ProgressShade are
		/// used only after base.AMSetupControls, and the first load starts last.
		/// </summary>
		protected override void AMSetupControls ()
		{
            infoView = new UIView(new CGRect(0, 0, BaseView.Frame.Width, 60));           
			infoView.BackgroundColor = ColorAppearance.Current.BarParentBackground.ToUIColor();
			infoView.Hidden=true;

			BaseView.Add(infoView);

            // Starts fully transparent; DataManagerUpdateFailed sets Alpha to 1 when no usable
            // older data exists.
            EmptySuperdataView = new DWContainerView(new CGRect(0, 0, BaseView.Frame.Width, 60));
			((DWContainerView)EmptySuperdataView).WrapperView = new EmptyView(EmptySuperdataView.Frame);
			EmptySuperdataView.BackgroundColor = ColorAppearance.Current.BarParentBackground.ToUIColor();
			EmptySuperdataView.Alpha = 0;

			BaseView.Add(EmptySuperdataView);

			// Used only for measuring rows; UpdateComplete keeps its bounds width equal to the
			// visible width.
			cell = new TwitterCustomCell(UITableViewCellStyle.Default,"statuscell");
			cell.ApplyStyle<LayoutTemplate>(tmp =>{
				tmp.Style.Height = 20;
				tmp.Style.BackgroundColor = ColorAppearance.Current.BarParentBackground;

			});

			base.AMSetupControls ();
			PullToRefreshControl.ValueChanged += DidPullDown;
			ProgressShade.BackgroundColor = ColorAppearance.Current.TwitterShadeColor.ToUIColor ();
			LoadDataIfNeeded ();
		}

		/// <summary>
		/// Hands the controller to ViewController.DisposeViewController on every disappearance,
		/// without calling the base method.
		/// </summary>
		public override void ViewWillDisappear (bool animated)
		{
			ViewController.DisposeViewController (this);
		}

		/// <summary>
		/// Marks the view visible, makes sure a load has started, runs the base method, then builds
		/// a new title view, info strip content and follow button on each appearance.
		/// </summary>
		public override void ViewWillAppear (bool animated)
		{
			ViewIsVisible = true;
			LoadDataIfNeeded ();
			base.ViewWillAppear (animated);



			// A 150 by 34 title: the name label fills the top 20 points and a 12-point follow
			// badge strip sits below it.
			UIView titleView = new UIView (new CGRect(0, 0,150,34));

			var titleLabel = new UILabel (new CGRect(0, 2,150,20));
			titleLabel.EnableResizeToFitMaxHeight(100);
			titleLabel.Text = Item.Name;
			titleLabel.TextColor = ColorAppearance.Current.ContentHead.ToUIColor();
			titleLabel.Font = FontAppearance.Current.TitleList.ToUIFont();
			titleLabel.TextAlignment = UITextAlignment.Center;

			titleView.Add (titleLabel);

			var titleImage = new DWImageView (new CGRect(0, 22,150,12));
			titleImage.ContentMode = UIViewContentMode.Center;
			// A known follow icon is drawn at 9 by 9 on a rounded, 70% white badge and sets
			// doesFollow; otherwise the strip stays clear and doesFollow is false.
			if (twitterFollowIcons.ContainsKey (Item.TwitterUsername)) {
				var image = twitterFollowIcons [Item.TwitterUsername];
				this.doesFollow = true;
				titleImage.BackgroundColor = UIColor.White.ColorWithAlpha (0.7f);
				titleImage.LayerCornerRadius = 6;
				UIImageView _imageView = new UIImageView (image.Scale (new CGSize (9, 9)));
				_imageView.Tint (ColorAppearance.Current.Ondertitel.ToUIColor());
				titleImage.AddSubview (_imageView);
			} else {
				this.doesFollow = false;
				titleImage.BackgroundColor = UIColor.Clear;
			}
				
			titleView.Add (titleImage);

			titleView.UserInteractionEnabled = true;
			// Tapping the title opens a tweet composer with an image and the account's profile
			// link, presented modally from the key window's root controller.
			titleView.AddGestureRecognizer (new UITapGestureRecognizer (() => {
				Twitter.TWTweetComposeViewController tweetView = new Twitter.TWTweetComposeViewController();
				tweetView.SetInitialText(String.Empty);
				tweetView.AddImage (UIImage.FromBundle(AMPath.Combine("Images", "addaccount.png")));
				// For example, with username "abc" and API version "2", the link is
				// TWITTER_USER_URL + ".abc.v2".
				tweetView.AddUrl (new NSUrl (TWITTER_USER_URL + "." + Item.TwitterUsername + ".v" + ApplicationContext.Instance.ConfigInfo.ApiVersion));
				UIApplication.SharedApplication.KeyWindow.RootViewController.PresentModalViewController(tweetView, true);

			}));

			// RefreshControls covers infoView.Subviews[0] with its overlay, so the info view has to
			// be filled first.
			RefreshInfoView ();
			RefreshControls ();
		}

		internal override void CleanUp ()
		{
		}

		/// <summary>
		/// Drops the shown data source and forces a new manager, so the old one no longer blocks
		/// LoadDataIfNeeded.
		/// </summary>
		void DidPullDown (object sender, EventArgs e)
		{
			twitterDatasource = null;
			LoadDataIfNeeded (true);
		}

		/// <summary>
		/// On the main thread, this matches the measuring cell's width to the visible bounds, shows
		/// the info strip, copies the sender's tweets into Data and into the item's collection,
		/// applies the search string and reloads the table.
		/// </summary>
		void UpdateComplete(ITwitterDataSource sender){
			TaskAgent.Instance.RunAsyncOnMainThread(() =>
			    {
					if (this.cell != null) {
						CGSize size = CalculateVisibleBounds();
						if (cell.BoundsWidth != size.Width) {
							cell.Bounds = new CGRect (0, 0, size.Width, cell.Bounds.Height);
						}
					}
				
					infoView.Hidden=false;
					twitterDatasource=sender as TwitterDataUserManager;
					Data = twitterDatasource.Data.Cast<Tweet>().ToList();
					Item.CollectionAsGenericList = (System.Collections.IList)Data;

					// The search filter runs before ReloadData, so the table draws the filtered
					// list.
					ApplySearchString();

					ReloadData();
			    });
		}


		/// <summary>
		/// Keeps the previous tweets as existing data only when a manager already exists, the
		/// failed request had no searchText constraint, the last update is set and less than 7 days
		/// old, and there is at least one item. Both outcomes pass the failed manager to
		/// UpdateComplete; without existing data the empty view is shown first.
		/// </summary>
		private void DataManagerUpdateFailed(ITwitterDataSource sender,object exceptionObject,IDataRequest request)
		{
			TaskAgent.Instance.RunAsyncOnMainThread (() => {
				ITwitterDataSource dataManager = sender;
				bool useExisting=false;
				if(twitterDatasource!=null)
				{
					// For example, a last update 3 days ago with 20 items and no search gives
					// useExisting = true and the website-attempt message; a last update 8 days ago
					// gives false.
					useExisting = !request.Constraints.ContainsKey("searchText") 
						&& twitterDatasource.LastUpdate!=DateTime.MinValue
							&& (twitterDatasource.DaysSinceLastUpdate < 7)
							&& twitterDatasource.Items.Count > 0;
				}
				String message =  useExisting ? "Poging om via een website bij te werken is mislukt." : "Bijwerken kon niet voltooid worden";
				String Cause = "Uw bestaande gegegevens zullen worden weergegeven";
				// An exception object replaces either message with the text from EvolvedException;
				// Cause is shown unchanged.
				if(exceptionObject != null) {
					message = "Sommige zaken liepen mis: "+EvolvedException(exceptionObject as Exception,request);
				}

				TaskAgent.Instance.RunAsyncOnMainThread(()=>{
					ShowMessageToUser(message,Cause);
				});
				// Marks that what is on screen may be older than the account.
				HasNewerRevision = true;

				if(useExisting){
					UpdateComplete(dataManager);
				} else {
					EmptySuperdataView.Alpha = 1;
					UpdateComplete(dataManager);
				}
			});
		}

		/// <summary>
		/// Without iOS Twitter support, this shows an alert whose non-cancel button opens the
		/// Twitter settings URL; otherwise it runs DoFollow and ignores the callback.
		/// </summary>
		public void AskToFollowUser(){

			if (!TwitterAccessIOS.CanDoIOSTwitter) {
				UIKit.UIAlertView view = new UIKit.UIAlertView ("Account toegang",
					"Pelvedor heeft geen toegang tot het Twitter account.\nDeze account kunt u instellen in het menu \"instellingen\"", default(IUIAlertViewDelegate),	"Annuleren",
					new string[]{ "Naar instellingen" }
				);
				view.Dismissed += (object sender, UIButtonEventArgs e) => {
					// Index 0 is the cancel button; any higher index is "Naar instellingen".
					if (e.ButtonIndex > 0) {
						UIKit.UIApplication.SharedApplication.OpenUrl (NSUrl.FromString ("prefs:root=TWITTER"));
					}
				};
				view.Show ();
			} else {
				// Always show the select account menu on purpose, to allow changers an simpler way to switch accounts
				this.DoFollow (true, (success, username) => {});
			}
		}

		/// <summary>
		/// Adds a 50-point button along the bottom of the root navigation view. On an operation
		/// queue, it then sets that button's tap to open the product link and shows an alert asking
		/// whether to follow; "Ja" calls TwitterAccessIOS.Follow and reports the outcome in another
		/// alert.
		/// </summary>
		public void DoFollow(bool followAction, Action<bool, string> onResult){

			// The frame is taken from BaseView but the button is added to the navigation view. For
			// example, BaseView at y 64 with height 480 puts it at y 494.
			var btnFollow = new UIKit.UIButton(new CGRect (this.BaseView.Frame.X, this.BaseView.Frame.Y + this.BaseView.Frame.Height - 50, this.BaseView.Frame.Size.Width, 50));
			btnFollow.BackgroundColor = ColorAppearance.Current.ButtonBackground.ToUIColor();
			btnFollow.SetTitle("Haal tweets op...", UIControlState.Normal);
			btnFollow.SetTitleColor(ColorAppearance.Current.ButtonLabel.ToUIColor(), UIControlState.Normal);
			// The key window's root view controller must be a UINavigationController, or this cast
			// throws InvalidCastException.
			UINavigationController navController = (UINavigationController) UIApplication.SharedApplication.KeyWindow.RootViewController;
			navController.View.Add(btnFollow);


			Action succesfullClick = () => {
				TaskAgent.Instance.RunAsyncOnMainThread( () => {

					UIAlertView alert = new UIAlertView();
					alert.AddButton("Ja, volg ik");
					alert.AddButton("Nee, later");
					alert.Message = "Tweets ophalen is gelukt. Wilt u volgen?";
					alert.Clicked += delegate(object sender, UIButtonEventArgs e) {

						// Either answer removes the bottom button before anything else happens.
						navController.View.Remove(btnFollow);

						if ( e.ButtonIndex == 0 ) {

							TwitterAccessIOS.Follow(Item.TwitterUsername,true, (success, username) => {

								if ( !success ) {

									if(username != null){

										// The error text from Follow is upper-cased and compared
										// with "FOLLOW YOUR SELF", so any letter case matches.
										if(username.ToUpper() == "FOLLOW YOUR SELF"){
											UIKit.UIAlertView alertv = new UIKit.UIAlertView();
											alertv.AddButton("OK");
											alertv.Message = "U kunt niet uw eigen accounts volgen, log hiervoor met een ander account in.";
											alertv.Show();
											return;
										} else {

											// success=false, username!=null -> error
											UIKit.UIAlertView alertv = new UIKit.UIAlertView();
											alertv.AddButton("OK");
											alertv.Message = "Message from Twitter: " + username;
											alertv.Show();
											return;
										}
									}

									// A failure with no message from Follow gets a generic
									// try-later alert.
									UIKit.UIAlertView alertFailed = new UIKit.UIAlertView();
									alertFailed.AddButton("OK");
									alertFailed.Message = "Er is iets misgegaan, probeer het later opnieuw";
									alertFailed.Show();
									return;
								}
								UIKit.UIAlertView alertSuccess = new UIKit.UIAlertView();
								alertSuccess.AddButton("OK");
								alertSuccess.Message = "Volgen is gelukt!";
								alertSuccess.Show();
								return;
							});
						}

					};

					alert.Show();
				});
			};


			TaskAgent.Instance.RunAsyncOnMainThread(() =>
				{

					NSOperationQueue downloadqueue = new NSOperationQueue();
					downloadqueue.AddOperation(() =>
						{

							// Builds ProductUrl/ProductName/v{ApiVersion}/then/ and appends
							// TWITTER_USER_URL with its first AMPath.ApiUrl.Length characters
							// removed, then "." + username + ".v" + version. This gives only the
							// path part when TWITTER_USER_URL starts with AMPath.ApiUrl.
							var productLink = ApplicationContext.Instance.ConfigInfo.ProductUrl + "/" + ApplicationContext.Instance.ConfigInfo.ProductName + "/v" + ApplicationContext.Instance.ConfigInfo.ApiVersion + "/then/";
							var url = productLink + TwitterTimeLineViewController.TWITTER_USER_URL.Remove(0,AMPath.ApiUrl.Length) + "." + Item.TwitterUsername + ".v" + ApplicationContext.Instance.ConfigInfo.ApiVersion;
							btnFollow.TouchUpInside+=(object sender, EventArgs e) => {
								UIApplication.SharedApplication.OpenUrl(new NSUrl(url));
							};
							succesfullClick();

							HasNewerRevision = true;
						});

				});
		}

		/// <summary>
		/// Unless the account has a non-null follow icon, this adds a "Volg &lt;name&gt;" button at
		/// the bottom of the root navigation view whose tap runs AskToFollowUser. In either case
		/// the tweet's LinkTo is then started in the default scenario.
		/// </summary>
		internal override void DidSelectRow (Tweet item, NSIndexPath indexPath)
		{
			if (!twitterFollowIcons.ContainsKey (Item.TwitterUsername) || !twitterFollowIcons [Item.TwitterUsername].IsNotNull() ) {

				var followImage = UIImage.FromBundle(AMPath.Combine("Images", "TwitterFollows.png"));
				UIImageView _imageView = new UIImageView (followImage.Scale (new CGSize (9, 9)));
				_imageView.Tint (ColorAppearance.Current.Ondertitel.ToUIColor());
				var btnFollow = new UIKit.UIButton(new CGRect (this.BaseView.Frame.X, this.BaseView.Frame.Y + this.BaseView.Frame.Height - 50, this.BaseView.Frame.Width, 50));
				btnFollow.BackgroundColor = ColorAppearance.Current.ButtonBackground.ToUIColor();
				btnFollow.TitleEdgeInsets = new UIEdgeInsets (0, 10, 0, 0);
				btnFollow.SetTitle("Volg "+item.Name, UIControlState.Normal);
				btnFollow.SetTitleColor(ColorAppearance.Current.ButtonLabel.ToUIColor(), UIControlState.Normal);
				btnFollow.AddSubview (_imageView);
				btnFollow.BumpTouchArea (20, 20, 20, 20);
				UINavigationController navController = (UINavigationController) UIApplication.SharedApplication.KeyWindow.RootViewController;
				navController.View.Add(btnFollow);
				btnFollow.TouchUpInside += (object sender, EventArgs e) => {
					this.AskToFollowUser();

				};
			}

            ApplicationScenario.DefaultApplicationScenario.Startup(item.LinkTo);
		}

		/// <summary>
		/// Binds the full row (measure = false), wires the profile-image tap to the author's
		/// profile link, sets or clears the retweet link and icon, and writes the screen name with
		/// a leading "@".
		/// </summary>
		internal override void DrawCell(Tweet item, UITableViewCell cell, NSIndexPath index){
			TwitterCustomCell currentCell = (TwitterCustomCell)cell;

			currentCell.BindData (item, false);

            //LINK OM TWITTER HANDLE TE OPEN IN BROWSER

            var handle = TwitterTimeLineViewController.TWITTER_USER_URL + "." + item.ScreenName + ".v" + ApplicationContext.Instance.ConfigInfo.ApiVersion;
			currentCell.OpenUserProfile = (object s, EventArgs e) => {

                UIApplication.SharedApplication.OpenUrl(new NSUrl(handle));
			};

			// The retweet link is built the same way as the profile link above.
			if (item.RetweetedByUsername.IsNullOrWhiteSpace () == false) {
				// The else branch clears the handler and hides the icon, so a reused cell does not
				// keep a previous row's retweet link.
				currentCell.RetweetNameClick = () => {
					var url = new NSUrl (TWITTER_USER_URL + "." + item.RetweetedByScreenName + ".v" + ApplicationContext.Instance.ConfigInfo.ApiVersion);
					UIApplication.SharedApplication.OpenUrl (url);
				};
				currentCell.retweetIcon.Hidden = false;
			} else {
				currentCell.RetweetNameClick = null;
				currentCell.retweetIcon.Hidden = true;
			}

			currentCell.screenname.AttributedText = ("@" + item.ScreenName).ToNsAttributedString();

		}

		/// <summary>
		/// Adds a 0.5-point line in the CardLines colour across the view's full width at height y.
		/// </summary>
		private void VoegHorizontaleLijnToe(UIView view, nfloat y)
		{
			var lbl = new UILabel(new CGRect(0, y, view.Frame.Width, 0.5f));
			lbl.BackgroundColor = ColorAppearance.Current.CardLines.ToUIColor();
			view.AddSubview(lbl);
		}

       

		/// <summary>
		/// Places the empty-state view under the info strip at full width, with its wrapper shifted
		/// up by the strip height. For example, a 60-point strip in a 480-point BaseView gives the
		/// frame (0, 60, w, 420) and the wrapper (0, -60, w, 420); only iPad takes y from the
		/// strip's height, other devices use a fixed 60.
		/// </summary>
		private void LayoutEmptyView ()
		{
				if (UIDevice.CurrentDevice.UserInterfaceIdiom == UIUserInterfaceIdiom.Pad) {
					EmptySuperdataView.Frame = new CGRect (0, infoView.Bounds.Height, BaseView.Bounds.Width, BaseView.Bounds.Height - infoView.Bounds.Height);
					((DWContainerView)EmptySuperdataView).WrapperView.Frame = new CGRect (0, -infoView.Bounds.Height, EmptySuperdataView.Frame.Width, EmptySuperdataView.Frame.Height);
				} else {
					EmptySuperdataView.Frame = new CGRect (0, 60, BaseView.Bounds.Width, BaseView.Bounds.Height - infoView.Bounds.Height);
					((DWContainerView)EmptySuperdataView).WrapperView.Frame = new CGRect (0, -infoView.Bounds.Height, EmptySuperdataView.Frame.Width, EmptySuperdataView.Frame.Height);
				}
		}

		/// <summary>
		/// With the WithPages layout, this adds a paged scroller holding a username page, a
		/// last-update page and, when not followed, a "Volg mij?" page that asks to follow.
		/// Otherwise it adds a three-line welcome label. A 50-point BrandView goes at the right
		/// edge in both cases.
		/// </summary>
		private void RefreshInfoView ()
		{
			var infoLabel = new UILabel ();
			infoLabel.BackgroundColor = ColorAppearance.Current.BarParentBackground.ToUIColor ();
			// A null username becomes a single space so the pages and label still get text.
			string username = Item.TwitterUsername==null ? " " : Item.TwitterUsername;
			if ( Item.ScrollerLayout.EqualsToNullable (TickerTypes.WithPages) ) {
				var scroller = new DWHorizontalScrollViewWithPages (new CGRect (0, 0, BaseView.Bounds.Width - 9, 50));
				scroller.AddTwitterAtIndex (0, username, "");
				// The last update is shown in local time as dd-MM-yyyy hh:mm (a 12-hour clock) and
				// left empty until a data source with a LastUpdate exists.
				scroller.AddTwitterAtIndex (1, username, "Laatst geupdate: " + (twitterDatasource != null && twitterDatasource.LastUpdate.HasValue ? twitterDatasource.LastUpdate.Value.ToLocalTime().ToString("dd-MM-yyyy hh:mm") : "") + ".");
				if (doesFollow == false) {
					scroller.AddTwitterAtIndex (2, username, "Volg mij?");
				}
				scroller.CurrentPage = 0;
				scroller.Paging = true;
				infoView.Add (scroller);
				if (doesFollow == false) {
					// Reaching page 2 by scrolling, or ending a drag on page 2, leads to
					// AskToFollowUser.
					scroller.ScrolledToPage += (sender, e) => {
						if (e.Page == 2) {
							this.AskToFollowUser ();
						}
					};

					scroller.ViewToMove = new UIKit.UIImageView (scroller.Bounds) { 
						ContentMode = UIKit.UIViewContentMode.Center,
						Image = UIKit.UIImage.FromBundle (AMPath.Combine ("Images", "TwitterFollows.png")) };
					scroller.EndDraggingAction = (object sender, DelayedAction e) => {
						if (scroller.CurrentPage == 2) {
							AskToFollowUser ();
						}
					};
				}
			} else {
				infoLabel.AttributedText = ("Welkom bij de twitterfeed van " + Item.Name + ", volg " + Item.Name + " op twitter via @" + username).ToNsAttributedString ();
				infoLabel.Lines = 3;
				infoLabel.TextAlignment = UITextAlignment.Center;
				infoLabel.Frame = new CGRect (0, 0, BaseView.Frame.Width - 9, 50);
				infoView.Add (infoLabel);
			}

			var brandview = new BrandView ();
			brandview.Frame = new CGRect (this.BaseView.Frame.Width - 50, 0, 50, 50);
			infoView.Add (brandview);       
		}

		/// <summary>
		/// Adds a "Volg account" button over the bottom 50 points of BaseView and a clear overlay
		/// over the info strip's first subview. The first tap on the overlay fires the button's
		/// TouchUpInside and then removes its own recognizer. The button runs DoFollow, with a
		/// callback that hides it and calls RefreshControls again.
		/// </summary>
		private void RefreshControls(){
			var btnFollow = new UIKit.UIButton (new CGRect (BaseView.Bounds.X, BaseView.Bounds.Height - 50, BaseView.Bounds.Width, 50));
            btnFollow.BackgroundColor = ColorAppearance.Current.ButtonBackground.ToUIColor ();
            btnFollow.SetTitle ("Volg account", UIControlState.Normal);
            btnFollow.SetTitleColor (ColorAppearance.Current.ButtonLabel.ToUIColor (), UIControlState.Normal);

            // infoView must already have a subview, or indexing throws.
            UIView scroller = infoView.Subviews[0];
            var disable = new UIView(new CGRect(0, scroller.Frame.Y, scroller.Frame.Width, scroller.Frame.Height));
            var tap = new UITapGestureRecognizer((x) =>
            {
                btnFollow.SendActionForControlEvents(UIControlEvent.TouchUpInside);
                disable.RemoveGestureRecognizer(x);
            });

            disable.UserInteractionEnabled = true;
            disable.AddGestureRecognizer(tap);
			disable.BackgroundColor = UIColor.Clear;
            scroller.UserInteractionEnabled = true;

            BaseView.Add (btnFollow);
            infoView.Add(disable);

			// The tinted icon is wrapped in a container view and rendered to an image, because the
			// button takes an image rather than a view.
			UIImageView _imageView = new UIImageView(UIImage.FromBundle(AMPath.Combine("Images", "TwitterFollows.png")));
			_imageView.Tint(ColorAppearance.Current.ButtonLabel.ToUIColor());
			UIView _iconContainer = new UIView (_imageView.Frame);
			_iconContainer.AddSubview (_imageView);
			btnFollow.SetImage(_iconContainer.ToImage(), UIControlState.Normal);

			btnFollow.TouchUpInside += (object sender, EventArgs e) => {
				this.DoFollow(true,(success, username) => {
					btnFollow.Hidden = true;
					this.HasNewerRevision = true;
					this.RefreshControls ();
				});

			};
		}
        
	}

	/// <summary>
	/// Each setter keeps its view in a field and adds it to the cell; nothing here lays those views
	/// out.
	/// </summary>
	internal class CustomCell : UITableViewCell
	{
		UILabel tweetTextLabel;
		UILabel datumTextLabel;
		DWImageView seperatorView;

		public UILabel tweetText {
			set {
				tweetTextLabel = value;
				this.AddSubview (tweetTextLabel);
			}
		}

		public UILabel datumLabel {
			set {
				datumTextLabel = value;
				this.AddSubview (datumTextLabel);
			}
		}

		public DWImageView Seperator {
			set {
				seperatorView = value;
				this.AddSubview (seperatorView);
			}
		}

		public CustomCell (UITableViewCellStyle cellStyle, string reuseidentifier)
			: base (cellStyle, reuseidentifier)
		{
		}
	}

	/// <summary>
	/// Setters add views directly to the cell, not to ContentView; only Prepare adds to
	/// ContentView. BindData and ApplyTheme expect the views the constructor creates.
	/// </summary>
	internal class TwitterCustomCell : UITableViewCell, IApplyTheme, IStyleable
	{
		UILabel tweetTextLabel;
		UILabel datumTextLabel;
		UILabel usernameTextLabel;
		public UILabel screenname;
		DWImageView userImageView;
		Action retweetNameClick;
		public UIImageView retweetIcon;
		UILabel retweetedByTextLabel;
		LayoutTemplate template = new LayoutTemplate ();

		public UILabel tweetText {
			set {
				tweetTextLabel = value;
				this.AddSubview (tweetTextLabel);
			}
		}

		public UILabel datumLabel {
			set {
				datumTextLabel = value;
				this.AddSubview (datumTextLabel);
			}
		}

		public UILabel usernameLabel {
			set {
				usernameTextLabel = value;
				this.AddSubview (usernameTextLabel);
			}
		}

		public DWImageView userImage {
			set {
				userImageView = value;
				this.AddSubview (userImageView);
			}
		}

		/// <summary>
		/// Replaces all recognizers on the image view with one tap that calls the handler, so
		/// setting it again drops the previous handler. userImage must be set first, which the
		/// constructor does.
		/// </summary>
		public EventHandler OpenUserProfile {
			set {
				userImageView.UserInteractionEnabled = true;
				userImageView.GestureRecognizers = new UIGestureRecognizer[] {
					new UITapGestureRecognizer (() => {
						if (value != null)
							value (this, EventArgs.Empty);
					})
				};
			}
		}

		/// <summary>
		/// RetweetedByTapped calls this; null makes taps on the retweeted-by label do nothing.
		/// </summary>
		public Action RetweetNameClick {
			set {
				retweetNameClick = value;
			}
		}

		/// <summary>
		/// The tap recognizer is added once and calls RetweetedByTapped, which reads
		/// retweetNameClick at tap time, so the action can change later without adding recognizers.
		/// </summary>
		public UILabel RetweetedByLabel {
			set {
				retweetedByTextLabel = value;
				retweetedByTextLabel.UserInteractionEnabled = true;
				retweetedByTextLabel.AddGestureRecognizer (new UITapGestureRecognizer (() => RetweetedByTapped (this, EventArgs.Empty)));
				this.AddSubview (retweetedByTextLabel);
			}
		}

		/// <summary>
		/// Every view is created through its setter so it is added to the cell; screenname and
		/// retweetIcon are public fields and are added directly.
		/// </summary>
		public TwitterCustomCell (UITableViewCellStyle cellStyle, string reuseidentifier)
			: base (cellStyle, reuseidentifier)
		{
			userImage = new DWImageView ();
			usernameLabel = new UILabel ();
			screenname = new UILabel ();
			this.AddSubview (screenname);
			tweetText = new UILabel ();
			datumLabel = new UILabel ();
			retweetIcon = new UIImageView ();
			this.AddSubview (retweetIcon);
			RetweetedByLabel = new UILabel ();
		}

		public LayoutTemplate Template {
			get {
				return this.template;
			}
		}

		/// <summary>
		/// A row of a list, made as the list makes its cells (style and reuse identifier).
		/// </summary>
		public TwitterCustomCell (UITableViewCellStyle cellStyle, NSString reuseidentifier)
			: this (cellStyle, (string)reuseidentifier)
		{
		}

		private void RetweetedByTapped (object sender, EventArgs e)
		{
			if (retweetNameClick != null)
				retweetNameClick ();
		}

		/// <summary>
		/// The row takes the theme's text colours: the name as a title, the rest as subtitles.
		/// </summary>
		public void ApplyTheme ()
		{
			// The author name uses the head colour; the screen name, date and retweeted-by label
			// share the subtitle colour.
			usernameTextLabel.TextColor = ColorAppearance.Current.ContentHead.ToUIColor ();
			screenname.TextColor = datumTextLabel.TextColor = retweetedByTextLabel.TextColor = ColorAppearance.Current.Ondertitel.ToUIColor ();
		}

		/// <summary>
		/// A style of the row gives it its background colour.
		/// </summary>
		public void SetStyle (Style style)
		{
			// A missing Colors map or a missing "BackgroundColor" key leaves the background
			// unchanged.
			var color = style.Colors != null && style.Colors.ContainsKey ("BackgroundColor") ? style.Colors ["BackgroundColor"] : null;
			if (color != null)
				BackgroundColor = color;
		}

		/// <summary>
		/// The row's panels as a list of tweets shows them: text, name, screen name and links.
		/// </summary>
		public List<TwitterCellPanel> Panels { get; private set; }

		/// <summary>
		/// The tweet's rich preview, shown in place of the text panel.
		/// </summary>
		public TweetPreview tweetPreview { get; private set; }

		/// <summary>
		/// The tweet's prepared document; null when it has none.
		/// </summary>
		public object Document { get; set; }

		public bool Enabled { get; set; }

		public UITableViewCellAccessory AccessoryType {
			get { return Accessory; }
			set { Accessory = value; }
		}

		/// <summary>
		/// Makes the panels of a list of tweets, once.
		/// </summary>
		public void Prepare ()
		{
			// Returns early once Panels exists, so repeated calls make no duplicate panels.
			if (Panels != null)
				return;
			Panels = new List<TwitterCellPanel> ();
			// Four panels are made, then the preview is added last, so it lies above them in
			// ContentView.
			for (int i = 0; i < 4; i++) {
				var panel = new TwitterCellPanel ();
				Panels.Add (panel);
				ContentView.AddSubview (panel);
			}
			tweetPreview = new TweetPreview ();
			ContentView.AddSubview (tweetPreview);
		}

		/// <summary>
		/// Shows the time the tweet was made.
		/// </summary>
		public void UpdateData (NSDate date)
		{
			// The NSDate is cast to DateTime, shown in local time on a 24-hour clock, and skipped
			// when no date label exists.
			if (datumTextLabel != null)
				datumTextLabel.Text = ((DateTime)date).ToLocalTime ().ToString ("dd-MM-yyyy HH:mm");
		}

		/// <summary>
		/// Lays the panels out one under the other across the width, the gap between them.
		/// </summary>
		public void UpscaleContent (nfloat width, int gap)
		{
			// For example, width 320 and gap 10 with three visible panels give frames at y 10, 40
			// and 70, each 300 wide and 20 high; hidden panels take no space.
			nfloat y = gap;
			foreach (var panel in Panels) {
				if (panel.Hidden)
					continue;
				panel.Frame = new CGRect (gap, y, width - 2 * gap, 20);
				y += 20 + gap;
			}
		}

		/// <summary>
		/// Shows the tweet: its author's picture, name and screen name, its text and time, and who
		/// retweeted it. measure: only the text is set, to measure the row.
		/// </summary>
		public void BindData (Tweet item, bool measure)
		{
			// When measuring, only the text is set, with Lines = 0 (no line limit) so the label
			// can size to the whole tweet; the method returns before the other views.
			tweetTextLabel.Text = item.text;
			tweetTextLabel.Lines = 0;
			if (measure)
				return;
			usernameTextLabel.Text = item.Name;
			datumTextLabel.Text = item.CreatedAt;
			userImageView.ImageUrl = ((ITweet)item).UserIcon;
			// A null or empty retweeter clears the label instead of showing "Retweeted by".
			retweetedByTextLabel.Text = string.IsNullOrEmpty (item.RetweetedByUsername) ? null : "Retweeted by " + item.RetweetedByUsername;
		}

		/// <summary>
		/// The width the row was last laid out for.
		/// </summary>
		public nfloat BoundsWidth {
			get { return Bounds.Width; }
		}
	}
}
