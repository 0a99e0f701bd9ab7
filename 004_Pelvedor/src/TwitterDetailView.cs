/*
 * Shows one tweet in detail: a top band with the author's icon and names, the date, a favorite
 * button, the text and, when the tweet has video, a player. ViewDidLoad builds the scroll and
 * container views and a pan gesture. ViewDidStart builds the bands and their contents, and
 * ViewDidLayoutSubviews positions them once the favorite button exists. A horizontal swipe asks
 * Sibling for the neighbouring tweet in the item's collection, and Initialize tears the content
 * down and runs ViewDidStart again for it. The Tweet property reads from containingItem, which
 * prefers the item set by Initialize over the widget's own Item.
 */
using System;
using ObjCRuntime;
using Foundation;
using UIKit;
using CoreGraphics;
using System.Collections;
using System.Collections.Generic;
using AVFoundation;
using AVKit;
using System.Text.RegularExpressions;
using MessageUI;
using System.Linq;
namespace Pelvedor
{
	[Widget ("TwitterDetail")]
	internal partial class TwitterDetailView : WidgetBase, IAMNextPrevious, IAMUpdateable
	{
		public TwitterDetailView ()
		{

		}

		public TwitterDetailView (IntPtr ptr) : base (ptr)
		{

		}

		/// <summary>
		/// Returns the field set by Initialize or UpdateFromApplicationItem; it stays null until
		/// one of them runs.
		/// </summary>
		public object CurrentItem {
			 get {
				return tweet;
			}
		}

		/// <summary>
		/// The collection of the item found from containingItem; Sibling searches it for the shown
		/// tweet.
		/// </summary>
		public IList CurrentCollection {
			get {
				return containingItem.FindApplicationItem ().CollectionAsGenericList;
			}
		}

		/// <summary>
		/// Stores the new item's tweet for CurrentItem and refreshes the date label, which reads
		/// containingItem; the layout is not rebuilt.
		/// </summary>
		public void UpdateFromApplicationItem(ApplicationItem newItem)
		{
			tweet = (ITweet)newItem.WidgetData;
			UpdateDataInView ();
		}

		ITweet tweet;
		UIScrollView theRealContainerView;
		UIView containerView;
		UIView topView, middleView, bottomView;
		UILabel datumLabel;
		List<TwitterButton> twitterButtons = new List<TwitterButton> ();
		DWImageView userIcon;
		UILabel userRealNameLabel;
		UILabel userNameLabel;
		public TwitterButton favoriteButton;
		/// <summary>
		/// Cast on every read, so WidgetData must be an ITweet.
		/// </summary>
		ITweet Tweet
		{
			get
			{
				return (ITweet)containingItem.WidgetData;
			}
		}

		public override void ViewDidLayoutSubviews ()
		{
			// Runs on every layout pass once ViewDidStart has made the views it places.
			if (favoriteButton != null) ZetAllesOpZijnPositie ();
		}

		public override void ViewDidLoad ()
		{
			base.ViewDidLoad ();

			theRealContainerView = new UIScrollView () {
				TranslatesAutoresizingMaskIntoConstraints = false
			};

			containerView = new UIView () {
				BackgroundColor = UIColor.Red,
				TranslatesAutoresizingMaskIntoConstraints = false
			};

			theRealContainerView.Add (containerView);

			View.AddSubview (theRealContainerView);

			// A swipe to the left shows the next tweet, to the right the one before.
			UIPanGestureRecognizer pan = null;
			// pan is assigned before the closure can run, so the handler can read it, and only the
			// ended state acts. A translation of zero or to the left picks Next, to the right
			// Previous; Initialize ignores a null item, so swiping past either end does nothing.
			pan = new UIPanGestureRecognizer (() => { if (pan.State == UIGestureRecognizerState.Ended) Initialize (pan.TranslationInView (View).X <= 0 ? Next : Previous); });
			View.AddGestureRecognizer (pan);
		}

		protected override void ViewDidStart ()
		{
			base.ViewDidStart ();


			// The bands stack from y = 0. On a phone the top is 100 high, the middle starts at 100
			// and is 15 high, and the bottom starts at 115 and is 20 high; on a pad every number
			// doubles. BouwTweetOp later resizes the top band.
			topView = new UIView (new CGRect((nfloat)0.0, (nfloat)0.0, View.Bounds.Width, BaseApplication.IsPad ? 200 : 100))
			{
				BackgroundColor = UIColor.Black
			};

			containerView.AddSubview (topView);

			middleView = new UIView (new CGRect ((nfloat)0.0, topView.Frame.Y + topView.Frame.Height, View.Bounds.Width, BaseApplication.IsPad ? 30 : 15))
			{
				BackgroundColor = UIColor.Yellow
			};

			containerView.AddSubview (middleView);

			bottomView = new UIView (new CGRect ((nfloat)0.0, middleView.Frame.Y + middleView.Frame.Height, View.Bounds.Width, BaseApplication.IsPad ? 40 : 20))
			{
				BackgroundColor = UIColor.Blue
			};

			containerView.AddSubview (bottomView);

			// Not added here; the detailLabel getter adds it to topView the first time the text
			// view is made.
			datumLabel = new UILabel (new CGRect ((nfloat)10.0, (nfloat)22.0, View.Bounds.Width - 60, (nfloat)21.0))
			{
				TranslatesAutoresizingMaskIntoConstraints = false,
				TextColor = UIColor.White,
				Font = UIFont.SystemFontOfSize (11)
			};

			topView.BackgroundColor = UIColor.FromRGB (85, 172, 238);


			middleView.BackgroundColor = UIColor.FromRGB (215, 228, 242);

			userIcon = new DWImageView (new CGRect ((nfloat)10.0, (nfloat)42.0, (nfloat)48.0, (nfloat)48.0));
			userIcon.Image = UIImage.FromBundle ("DefaultProfileImageNormal");
			userIcon.ContentMode = UIViewContentMode.ScaleAspectFit;
			userIcon.ClipsToBounds = true;
			userIcon.Layer.CornerRadius = (nfloat)3.0;

			var userIconTap = new UITapGestureRecognizer ((i)=>{
				OpenUser();
			});

			userIcon.AddGestureRecognizer (userIconTap);

			userRealNameLabel = new UILabel (new CGRect ((nfloat)73.0, (nfloat)5.0, View.Bounds.Width - 40, (nfloat)18.0))
			{
				Text = Tweet.user.name,
				TextColor = UIColor.FromRGB (85, 172, 238)
			};

			var userRealnameTap = new UITapGestureRecognizer ((i)=>{
				OpenUser();
			});

			userRealNameLabel.UserInteractionEnabled = true;

			userRealNameLabel.AddGestureRecognizer (userRealnameTap);

			userNameLabel = new UILabel (new CGRect ((nfloat)73.0, (nfloat)23.0, View.Bounds.Width - 40, (nfloat)15.0))
			{
				Text = "@" + Tweet.user.screen_name,
				TextColor = UIColor.White,
				Font = UIFont.SystemFontOfSize ((nfloat)11.0)
			};

			// A gesture recognizer belongs to one view at a time, so userNameLabel gets its own
			// tap and has user interaction enabled.
			userNameLabel.UserInteractionEnabled = true;
			userNameLabel.AddGestureRecognizer (new UITapGestureRecognizer ((i)=>{
				OpenUser();
			}));

			topView.AddSubview (userIcon);
			topView.AddSubview (userRealNameLabel);
			topView.AddSubview (userNameLabel);

			// Must follow the label setup, since it resizes userRealNameLabel and reads
			// datumLabel's width.
			BouwTweetOp ();

			MaakButtons ();

			favoriteButton = new TwitterButton("Images/Image.media/FavoriteSelected.png");
			// The tweet's current favorited flag picks destroy or create. Only on success is the
			// flag flipped and the icon swapped, and the swap goes to the main thread because the
			// completion may arrive on another one.
			favoriteButton.ButtonAction = delegate
			{
				FavoriteTweet(Tweet.favorited == true, delegate(string arg1, NSError arg2) {
					// completed
					if ( arg2 == null )
					{
						Tweet.favorited = !Tweet.favorited;

						InvokeOnMainThread(delegate {

							favoriteButton.UpdateButton( Tweet.favorited == true ? "Images/Image.media/FavoriteSelected.png":"Images/Image.media/Favorite.png", false);
						});

					}
				});
			};
			// Sets the icon from the flag, replacing the colored icon made by the constructor.
			favoriteButton.UpdateButton( Tweet.favorited == true ? "Images/Image.media/FavoriteSelected.png":"Images/Image.media/Favorite.png", false);

			this.topView.AddSubview (favoriteButton);

			BouwMiddleViewOp ();

			UpdateDataInView ();

			BouwBottomViewOp ();
		}

		/// <summary>
		/// Parses created_at with DateTime.Parse and shows it as dd-MM-yyyy; any parse or format
		/// error is swallowed and leaves the label as it was.
		/// </summary>
		void UpdateDataInView ()
		{
			try
			{
				DateTime parsedDate = DateTime.Parse( ((ITweet)containingItem.WidgetData).created_at);

				NSDateFormatter dateFormat = new NSDateFormatter () 
				{
					DateFormat = "dd-MM-yyyy"
				};

				var date = parsedDate;

				datumLabel.Text = dateFormat.ToString((NSDate)Convert.ToDateTime(date));
			}
			catch (Exception e)
			{

			}
		}

		/// <summary>
		/// Sizes the top band to the tweet's text and attaches a video when there is one.
		/// textHeight is the bounding height (text wrapped to the view width less 20, capped at
		/// 180) plus the one-line height divided by how many view widths the one-line text spans,
		/// that span being halved on a pad. Phone example: a one-line width of 640 and height of 16
		/// in a 320-wide view give 640/320 = 2 and 16/2 = 8, so a bounding height of 48 yields 56.
		/// </summary>
		void BouwTweetOp ()
		{
			var heightText = Tweet.text.Replace ("\n", ". ");

			var font = UIFont.SystemFontOfSize (BaseApplication.IsPad ? 20 : 13f);
			var something = new NSString (heightText);

			CGSize size = something.StringSize (font);

			CGRect newSize = something.GetBoundingRect (new CGSize (View.Bounds.Width - 20, 180), NSStringDrawingOptions.UsesLineFragmentOrigin, new UIStringAttributes () {
				Font = font,
			}, null);
			var c = BaseApplication.IsPad ? 2f : 1f;
			var textHeight = newSize.Height + size.Height / (size.Width/View.Bounds.Width/c); // size fix

			// The top band's frame is set three times in this method; the last one, after the
			// media step, is the one that holds.
			topView.Frame = new CGRect(new CGPoint(0, 0), new CGSize(topView.Frame.Width, (nfloat)145 + textHeight));
			userRealNameLabel.Frame = new CGRect (new CGPoint(userRealNameLabel.Frame.X, userRealNameLabel.Frame.Y), new CGSize(topView.Frame.Width - datumLabel.Bounds.Width - 70, userRealNameLabel.Frame.Height));

			Action<string> OnLinkClicked = delegate(string url) {
				switch (url)
				{
				case "URLMedia" :
					OnMediaClicked(url); break;
				default :
					OnWebSiteEntryClicked( url ); break;
				}
			};

			// The first use of detailLabel creates the text view and adds it and the date label to
			// topView.
			detailLabel.Frame = new CGRect ( 10 , 66 , View.Bounds.Width - 20, textHeight );

			// The URL scan runs over the HTML template with the text inserted, so any links in the
			// template itself are matched too.
			var originalTweet = LauchHTML.HTMLDetailTemplate.Replace ("XXXXX", Tweet.text);

			var regex = new Regex("(https?|ftp|file)://[-A-Z0-9+&@#/%?=~_|!:,.;]*[A-Z0-9+&@#/%=~_|]", RegexOptions.IgnoreCase);

			var matches = regex.Matches (originalTweet);

			// Without a photo link, media types are checked in the order photo, video,
			// animated_gif. Every variant with a bitrate above -1 is loaded into the player in
			// turn, so the last matching URL is the one left in it; the player is made on the
			// first match.
			if ( !matches.Cast<Match>().Any(t=>t.Value.Contains ("/photo/")) )
			{
				topView.Frame = new CGRect(new CGPoint(0, 0), new CGSize(topView.Frame.Width, (nfloat)210 + textHeight));

				foreach( int mediaType in Enumerable.Range(0,3) )
				{
					if (((ITweet)containingItem.WidgetData).extended_entities.media.Any (i => i.type == Types[mediaType]))
					{
						foreach( string source in ((ITweet)containingItem.WidgetData).extended_entities.media.Where(t=>t.type == Types[mediaType])
							.SelectMany(t=>t.video_info.variants).Where(t=>t.bitrate > -1).Select(t=>t.url))
						{
							if (lbl == null)
							{
								BouwGifOp();
							}

							var asset = new AVUrlAsset (NSUrl.FromString (source));

							var item = new AVPlayerItem (asset);

							lbl.Player.ReplaceCurrentItemWithPlayerItem (item);
						}
					}
				}
			}
			else
			{
				// With a photo link, any player item left from an earlier tweet is cleared.
				if (lbl != null)
				{
					lbl.Player.ReplaceCurrentItemWithPlayerItem (null);
				}
			}

			topView.Frame = new CGRect(new CGPoint(0, 0), new CGSize(topView.Frame.Width, this.detailLabel.Frame.Y + this.detailLabel.Frame.Height + 16));
		}

		void BouwTopViewOp ()
		{
			

		}

		/// <summary>
		/// Opens the author's page. It builds an item from the current JSON source's first sub-view
		/// and makes it the caller's CalledByItem. It then calls the caller's display method with
		/// five arguments: header, body, footer, the screen name and "APP_LOAD_PAGE".
		/// </summary>
		void OpenUser ()
		{
			var caller = CurrentApplicationView.CurrentApplicationItem;

			var item = new ApplicationItem (caller, JsonSource.Current.JsonItemSubViews[0], JsonSource.Current, Id, 0);

			caller.CalledByItem = item;
			var data = new string[]{ item.txtHeader, item.txtBody, item.txtFooter, Tweet.user.screen_name, "APP_LOAD_PAGE" };

			BaseApplication.SetCalledByItem (null);

			caller.CallMethod ("DisplayDocument:DocumentText:Footer:LinksTo:Behaviour:", data);
		}

		void BouwMiddleViewOp ()
		{
			

		}

		/// <summary>
		/// Places the bottom band directly under the top band at a fixed height of 40; newHeight is
		/// not read.
		/// </summary>
		void OnHeightCalculated (float newHeight)
		{
			bottomView.Frame = new CGRect(new CGPoint(0, topView.Frame.Y + topView.Frame.Height) , new CGSize(View.Bounds.Width, 40));
		}

		void BouwBottomViewOp ()
		{
		}

		/// <summary>
		/// Posts the tweet's id_str to favorites/destroy.json when it is already favorited,
		/// otherwise to favorites/create.json; onComplete receives the controller's result.
		/// </summary>
		void FavoriteTweet (bool IsAlreadyFavorited, Action<string, NSError> onComplete)
		{
			var ids = new System.Collections.Generic.List<string> ();
			string id = Tweet.id_str;
			ids.Add (id);
			string url = LaunchHelper.TwitterUrl + "/1.1/favorites/";
			url += (IsAlreadyFavorited == true ? "destroy.json" : "create.json");
			TwitterDataController.SharedController.PostToUrl (url, ids, onComplete);
		}

		void MaakButtons ()
		{
		}

		/// <summary>
		/// Lays the buttons left to right in the bottom band, centred vertically, and pins the
		/// icon, names and favorite button relative to the top band. A button's centre x is the sum
		/// of the widths of the buttons before it, plus 8 for each of them, plus half its own
		/// width; the first gets 8 plus half its width. Example with widths 30 and 40: centres at
		/// 23 and 30 + 8 + 20 = 58.
		/// </summary>
		void ZetAllesOpZijnPositie ()
		{
			foreach (TwitterButton button in twitterButtons)
			{
				nfloat accumulatedXofButton = 0.0f;

				int index = twitterButtons.IndexOf (button);

				nfloat xofButton = 8.0f;

				TwitterButton button2Measure = null;

				if (index > 0)
				{
					for (int i = 0; i < index; i++)
					{
						button2Measure = twitterButtons [i];
						accumulatedXofButton += button2Measure.Width + xofButton;
					}

					accumulatedXofButton = button.Bounds.Width / 2 + accumulatedXofButton;
				}
				else
				{
					accumulatedXofButton = (button.Bounds.Width / 2) + xofButton;
				}

				button.Center = new CGPoint (accumulatedXofButton, bottomView.Frame.Height / 2);
			}

			userIcon.ContentMode = UIViewContentMode.ScaleAspectFit;
			// The 48-point icon sits 8 from the left and 8 from the bottom of the top band: its
			// centre is at x = 32 and y = band height minus 32.
			userIcon.Center = new CGPoint (8 + userIcon.Frame.Width / 2, topView.Bounds.Height - 8 - 24);

			// Both name labels start 8 to the right of the icon, with the screen name 16 below the
			// real name; the favorite button sits 8 from the right edge, level with the icon.
			userRealNameLabel.Center = new CGPoint (userIcon.Center.X + userIcon.Frame.Width / 2 + userRealNameLabel.Frame.Width / 2 + 8 , userIcon.Center.Y - 5);

			userNameLabel.Center = new CGPoint (userIcon.Center.X + userIcon.Frame.Height / 2 + userNameLabel.Frame.Width / 2 + 8, userRealNameLabel.Center.Y + 16);

			favoriteButton.Center = new CGPoint (topView.Bounds.Width - 8 - favoriteButton.Frame.Width / 2 , userIcon.Center.Y);
		}

		internal override void CleanUp ()
		{
			base.CleanUp ();
		}

		/// <summary>
		/// The item the screen shows: its WidgetData is the tweet, its list the timeline it came from.
		/// </summary>
		ApplicationItem containingItem {
			// A null shownItem, as before any Initialize, falls back to the widget's own Item.
			get { return shownItem ?? Item; }
			set { shownItem = value; }
		}

		ApplicationItem shownItem;

		/// <summary>
		/// The media types in the order the tweet's media are looked at.
		/// </summary>
		static readonly string[] Types = { "photo", "video", "animated_gif" };

		Guid Id {
			get { return containingItem.Id; }
		}

		/// <summary>
		/// The player of the tweet's video; made when a video is found.
		/// </summary>
		AVPlayerViewController lbl;

		/// <summary>
		/// The tweet's text, made with its date label in the top band on first use.
		/// </summary>
		UITextView detailLabel {
			get {
				if (textView == null) {
					textView = new UITextView { Text = Tweet.text, Editable = false, BackgroundColor = UIColor.Clear, TextColor = UIColor.White };
					topView.AddSubview (datumLabel);
					topView.AddSubview (textView);
				}
				return textView;
			}
		}

		UITextView textView;

		/// <summary>
		/// Places the video player under the tweet's text.
		/// </summary>
		void BouwGifOp ()
		{
			// 180 points high, directly under the text view, inset 10 on both sides.
			lbl = new AVPlayerViewController { Player = new AVPlayer () };
			lbl.View.Frame = new CGRect (10, detailLabel.Frame.Y + detailLabel.Frame.Height, View.Bounds.Width - 20, 180);
			topView.AddSubview (lbl.View);
		}

		void OnMediaClicked (string url)
		{
			OnWebSiteEntryClicked (url);
		}

		void OnWebSiteEntryClicked (string url)
		{
			ShowLink (url);
		}

		public event EventHandler DidFinishFetchingItems;

		/// <summary>
		/// Shows the item's tweet, built anew, and tells that its neighbours are known.
		/// </summary>
		public void Initialize (ApplicationItem item)
		{
			if (item == null)
				return;
			containingItem = item;
			tweet = Tweet;
			// Before ViewDidStart has run, topView is null and only containingItem changes.
			// Afterwards every content view is removed, and the player and text view are cleared
			// so ViewDidStart makes them anew for the new tweet. The event fires in both cases.
			if (topView != null) {
				foreach (var view in containerView.Subviews)
					view.RemoveFromSuperview ();
				lbl = null;
				textView = null;
				ViewDidStart ();
			}
			DidFinishFetchingItems?.Invoke (this, EventArgs.Empty);
		}

		/// <summary>
		/// An item showing the tweet after (or before) the shown one in its list; null at either end.
		/// </summary>
		ApplicationItem Sibling (int step)
		{
			// Without a parent the list is not looked up and the result is null. Example: in a
			// list of 5 with the tweet at index 4, step 1 gives 5, which is not below 5, so null;
			// step -1 gives an item for index 3. The new item copies the name, widget and parent
			// and carries only the neighbouring tweet.
			var list = containingItem?.Parent == null ? null : CurrentCollection;
			var index = list == null ? -1 : list.IndexOf (Tweet);
			if (index < 0 || index + step < 0 || index + step >= list.Count)
				return null;
			return new ApplicationItem { Name = containingItem.Name, Widget = containingItem.Widget, Parent = containingItem.Parent, WidgetData = list [index + step] };
		}

		public ApplicationItem Next { get { return Sibling (1); } }

		public ApplicationItem Previous { get { return Sibling (-1); } }
	}
}
