/*
 * Shows a list of tweets whose data source is chosen from the screen's configuration. ViewDidLoad
 * finds the timeline item, a moments or search type operator picked by the ModusOperandi option,
 * and takes its first "user" or "hashtag" child. From that child's values it builds a hashtag
 * manager, a user-filter manager, a single-user manager or a steps manager, and subscribes to the
 * source's completed and failed events, which CleanUp removes. DrawCell fills each
 * TwitterCustomCell's panels from a tweet, and the failure and completion handlers update the
 * empty-list label on the main thread.
 */
using System;
using System.Linq;
using CoreGraphics;
using Foundation;
using UIKit;

namespace Pelvedor
{
	[Preserve (AllMembers=true)]
	internal class TwitterHashListViewController : BaseList<ITweet, TwitterCustomCell>
	{
		internal static string TWITTER_HAS_ITEMS = "This user has no Tweets";
		internal static string TWITTER_HAS_ITEMS_MV = "This user has no Moments";
		internal static readonly string TWITTER_USER_URL = "https://twitter.com/user?screen_name=";

		ITwitterDataSource twitterDatasource;
		UILabel noItemsLabel;

		ApplicationItem tweetChild;

		public override void ViewDidLoad()
		{
			base.ViewDidLoad ();
			tableView.AutoresizingMask = UIViewAutoresizing.FlexibleBottomMargin | UIViewAutoresizing.FlexibleTopMargin | UIViewAutoresizing.FlexibleWidth | UIViewAutoresizing.FlexibleHeight;
			//element timeline, could be Moments
			var nib = CurrentApplicationView.CurrentApplicationItem.jsonSource.JsonOptions["ModusOperandi"];
			// A case-insensitive match of the option against "TwitterMomentsViewController"
			// selects the moments operator.
			var isMV = string.Compare (nib,"TwitterMomentsViewController", true)==0;
			var timeline = isMV ? ApplicationItemFromTypeOperator_OfType ("TWITTER_TIMELINE_SEARCH_MOMENTS") :
				ApplicationItemFromTypeOperator_OfType("TWITTER_TIMELINE_SEARCH");

			if (timeline != null) {

				// If neither a user nor a hashtag child exists, FindIndex returns -1 and no
				// data source is created.
				var idx = timeline.OpswerktItemsCollection.FindIndex(t=>t.GetElementName.UnCappedString()=="user" || t.GetElementName.UnCappedString()=="hashtag");
				if (idx >= 0) {

				tweetChild = timeline.OpswerktItemsCollection[idx];
				// The style comes from the child's second argument and decides between the filter
				// manager and the user managers below.
				var style = (EntryStyle)tweetChild.EnumOfKindFromArg2;
				// Variable values are read as hashtags, minimum values as screen names and maximum
				// values as filter words.
				var hashtags = BaseApplication.GetItemValuesFromItemWithValues (tweetChild, (int)EntryValueType.EntryValueVariable);
				var screenNames = BaseApplication.GetItemValuesFromItemWithValues (tweetChild, (int)EntryValueType.EntryValueMinimum);
				var filterWord = BaseApplication.GetItemValuesFromItemWithValues (tweetChild, (int)EntryValueType.EntryValueMaximum);

				// Hashtags win over screen names; several tags are joined with spaces into one
				// query.
				if (hashtags != null && hashtags.Count > 0) {
					twitterDatasource = new TwitterDataHashtagManager (string.Join (" ", hashtags));
				} else if (screenNames != null && screenNames.Count > 0) {
					// When Enum lies strictly above AddLinks and below AddLink, the style is
					// forced to AddLinks.
					if (tweetChild.Enum < (int)EntryStyle.AddLink 
						&& tweetChild.Enum > (int)EntryStyle.AddLinks)
					{
						style = EntryStyle.AddLinks;
					}
					switch (style)
					{

					case EntryStyle.AddLink: 
						{
							// A missing filter list becomes an empty array, which lets every tweet
							// through; the page size is the first right value converted to int?,
							// or 12 when that gives null.
							twitterDatasource = new TwitterDataUseUsersAsFilterManager (screenNames.ToArray (), filterWord != null ? filterWord.ToArray () : screenNames.Take (0).ToArray (), tweetChild.ValueRight[0].ValueOrDefault().To<int?>() ?? 12);
							break;
						}
					case EntryStyle.AddLinks:
						{

							// Here the first right value is converted straight to int, with no
							// fallback.
							var count = tweetChild.ValueRight [0].Value.To<int> ();

							// One screen name uses a single user manager; two or more use the
							// steps manager with the same page size.
							if (screenNames.Count == 1)
							{
								twitterDatasource = new TwitterDataUserManager (screenNames [0],count);
							}
							else
							{
								twitterDatasource = new TwitterDataUserStepsManager (screenNames.ToArray (), resultsPerPage: count);
							}
							break;
						}
					}
				}
				}
			}

			// twitterDatasource stays null if no item, hashtag or screen name is found, or if the
			// style matches neither case, and then no handlers are subscribed.
			if (twitterDatasource != null) {
				twitterDatasource.OnUpdateCompleted += UpdateComplete;
				twitterDatasource.OnUpdateFailed += DataManagerUpdateFailed;
			}

			// x starts a third of the way across, while the width is the whole table width.
			noItemsLabel = new UILabel(new CGRect(new CGPoint(tableView.Bounds.Width / 3,  tableView.Bounds.Height / 16), 
				new CGSize(tableView.Bounds.Width, tableView.Bounds.Height / 16)))
				{
				TranslatesAutoresizingMaskIntoConstraints = false,
				TextAlignment = UITextAlignment.Center,
				TextColor = BaseApplication.IsPhone ? UIColor.LightGray : UIColor.White,

				Font = UIFont.SystemFontOfSize(BaseApplication.IsPhone ? 15.0f : 20.0f)
			};

			tableView.BackgroundView = noItemsLabel;

			// Registered in the application view's ForceApplicationLayout list, so each forced
			// layout lays this list out again at once.
			Action action = ()=> {this.SetNeedsViewDidLayout(Tag,applicationForceLayout_OfBool(true));};

			applicationView().ForceApplicationLayout.Add(action);
		}

		/// <summary>
		/// On the main thread, removes the navigation toolbar, passed in as state, from its
		/// superview; with no toolbar nothing is removed, and errors are ignored.
		/// </summary>
		void HandleDataTaskCompleted (object sender, EventArgs e)
		{
			BaseApplication.ApplicationCommandCenter.InvokeOnMainThreadWithComplation(state=>
				{
					var error = state.To <UIToolbar>();
					try
					{
						if (error != null)
						{
							error.RemoveFromSuperview ();
						}
					}
					catch
					{
					
					}
				},this.ToolBar());
		}

		/// <summary>
		/// Detaches the handlers and drops the source, so its events no longer reach this
		/// controller.
		/// </summary>
		internal override void CleanUp ()
		{
			base.CleanUp ();
			NSTool.cleanup();
			if (twitterDatasource != null) {
				twitterDatasource.OnUpdateCompleted -= UpdateComplete;
				twitterDatasource.OnUpdateFailed -= DataManagerUpdateFailed;
				twitterDatasource = null;
			}
		}

		internal override void DidSelectRow (ITweet item, NSIndexPath indexPath)
		{
			// The base receives item.AsJavaScript<ITweet>() in place of the row's item.
			base.DidSelectRow (item.AsJavaScript<ITweet>(), indexPath);
		}

		internal override void DrawCell (ITweet item, UITableViewCell cell, NSIndexPath indexPath)
		{
			if (item == null) {
				return;
			}

			// While a pull-to-refresh is spinning and the source cannot refresh yet, the spinner
			// is stopped and this cell is left undrawn.
			if ( PullToRefreshControl != null && PullToRefreshControl.Refreshing && !twitterDatasource.CanRefresh  )
			{
				PullToRefreshControl.EndRefreshing();
				return;
			}

			// AddUnique keeps each id once, however often the cell is redrawn.
			currentlyDrawn.AddUnique (item.IdString);

			var twitterCell = cell as TwitterCustomCell;
            
			twitterCell.Prepare();
			twitterCell.UpdateData(NSDate.FromTimeIntervalSince1970(item.createdlong));
			twitterCell.IsAccessibilityElement = true;
			twitterCell.Enabled = true;
			twitterCell.UserInteractionEnabled = true;
			twitterCell.BackgroundColor = UIColor.White;
			twitterCell.ContentView.UserInteractionEnabled = true;
			if (item.predoc != null)
			{
				InvokeOnMainThread(()=>{
				twitterCell.Document = item.predoc;
				});
			}
			// The linked user item is looked up by the tweet's response entity type, first by
			// operandi and then through the type operator.
			var usrItem = CurrentApplicationView.CurrentApplicationItem.FindApplicationItemByOperandi ("FETCH_LINKED_APPLICATIONITEMS_WITH_TWITTERAPIRESPONSEENTITYTYPE", item.ResponseEntityType);

			if ( usrItem == null )
			{
				usrItem = CurrentApplicationView.CurrentApplicationItem.FetchApplicationItemFromTypeOperator("TWITTER_AS_DATAVARIANT_LINKEDINDIVIDUALS_WITH_TWITTERAPIRESPONSEENTITYTYPE_OF_DATATYPE","dataType", item.ResponseEntityType);
			}

			var url = TWITTER_USER_URL + item.user.screen_name;
			
			// The caller becomes the recent catalog when it is the main window, else its main
			// catalog; accessories are set only when there is a caller.
			var caller = BaseApplication.BookMarkedDWViewController.CallingItem;

			if ( caller != null )
			{
				if ( caller.NamePlate != null && caller.NamePlate.elm == "MainWindow")
				{
					caller = caller.FetchApplicationItemFromTypeOperator("MAIN_CATALOG_TO_RECENT");
				}
				else
				{
					caller = caller.FindMainCatalog ();
				}

				twitterCell.AccessoryType = UITableViewCellAccessory.None;

				if ( usrItem != null )
				{
					// The plus button appears only when a linked user item exists; tapping it
					// builds a feed item for the author's page URL and adds the author's user data
					// under that URL.
					twitterCell.AccessoryView = BaseApplication.CreateAccessoryView("Images/Image.media/Plus_inCircle.png", delegate {
						var feedItem = new ApplicationItem(
							BaseApplication.BaseAppViewController, 
							usrItem, 
							WebDataControllerJsonSource.Generator(
								BaseApplication.ExternalWebUrl
								.ByConcatinationOfArray(new string[]{url}), 
								BaseApplication.IdentifierFromItem(usrItem), 
								usrItem.getValueNamed ("OperandMaximum"), 
								new string[]{}), 
							0, 
							0);

						feedItem.CalledByItem = caller;

						DataObjectController.SharedController.AddDataFromSourceWithPath(item.user, url, BaseApplication.IdentifierFromItem(usrItem), DataType.Tweet);
						
					});
				}
			}

			twitterCell.Panels [0].panelLabel.Text = item.text;
			// With a prebuilt document, the text panel is hidden and the preview binds to the
			// document; otherwise the preview is unbound.
			bool isDataBound = item.predoc != null;
			twitterCell.Panels [0].Hidden = isDataBound;
			twitterCell.tweetPreview.UpdateBinding(isDataBound ? item.predoc : null);
			// The name and screen-name panels are hidden when BaseApplication.EmptyCheck finds the
			// value empty.
			twitterCell.Panels [1].Hidden =	BaseApplication.EmptyCheck (item.user.name);
			if ( twitterCell.Panels [1].Hidden == false )
			{
				twitterCell.Panels [1].panelLabel.Text = item.user.name;
			}
			twitterCell.Panels [2].Hidden = BaseApplication.EmptyCheck (item.user.screen_name);
			if ( twitterCell.Panels [2].Hidden == false )
			{
				twitterCell.Panels [2].panelLabel.Text = item.user.screen_name;
			}
			// The links panel shows only while the source can refresh and the tweet has at least
			// one URL or media entity, as "urls | media".
			twitterCell.Panels [3].Hidden = (!twitterDatasource.CanRefresh) || 
			!( ( item.entities.urls != null && item.entities.urls.Count > 0 ) ||
				( item.entities.media != null && item.entities.media.Count > 0));
			if ( twitterCell.Panels [3].Hidden == false )
			{
				twitterCell.Panels [3].panelLabel.Text = item.UrlsAsString + " | " + item.MediaAsString;
			}
			if (twitterCell != null && twitterCell.Layer != null) {
				twitterCell.Layer.Frame = twitterCell.ContentView.Frame;
				twitterCell.Layer.Skew (-0.88f);
				twitterCell.UpscaleContent (tableView.Bounds.Width, 7);
			}

			base.DrawCell (item, cell, indexPath);
		}
		
		/// <summary>
		/// A pull-down refreshes only after the source's CanRefresh delay has passed.
		/// </summary>
		void DidPullDown (object sender, EventArgs e)
		{
			if (twitterDatasource.CanRefresh == true)
			{
				twitterDatasource.RefreshData();
			}
		}

		/// <summary>
		/// Runs on the main thread, and a null exception does nothing. A
		/// ConnectivityNSErrorException is mapped by the code of its Error, and a plain NSError by
		/// its own code, through BaseApplication.GetErrorMessage with the Twitter error table. Any
		/// other object shows no alert. After an alert the empty-list label is reset.
		/// </summary>
		void DataManagerUpdateFailed (ITwitterDataSource sender, object exceptionObject, IDataRequest request)
		{
			InvokeOnMainThread ( delegate {
				if ( exceptionObject == null )
				{
					return;
				}
				else 
				{
					var dataTaskException = exceptionObject as ConnectivityNSErrorException;
					if ( dataTaskException != null )
					{
						var connectivityErrorString = BaseApplication.GetErrorMessage( (ulong)dataTaskException.Error.Code, ErrorCode.ErrorCodeTwitter);
						UIAlertView alert = new UIAlertView ( "Gebruiker", connectivityErrorString, null, null );
						alert.AddButton ("OK");
						alert.Show ();
						SetHasItemsLabel (items.Any());
					}
					else
					{
						var errorInfo = exceptionObject as NSError;
						{
							if ( errorInfo != null )
							{
								var errorString = BaseApplication.GetErrorMessage( (ulong)errorInfo.Code, ErrorCode.ErrorCodeTwitter);
								UIAlertView alert = new UIAlertView ("Gebruiker", errorString, null, null);
								alert.AddButton ("OK");
								alert.Show ();
								SetHasItemsLabel (items.Any());

							}
						}				
					}
				}

			});
		}

		/// <summary>
		/// Only an empty list updates the label, and the label is set on the main thread.
		/// </summary>
		void UpdateComplete (ITwitterDataSource sender)
		{
			if (items.Count == 0)
			{
				InvokeOnMainThread ( delegate {
					SetHasItemsLabel (items.Any());
				});

			}
		}

		/// <summary>
		/// true gives TWITTER_HAS_ITEMS. false gives the moments text only when the source is a
		/// single-user manager for "samplechannel", compared case-insensitively, and
		/// TWITTER_HAS_ITEMS otherwise.
		/// </summary>
		void SetHasItemsLabel (bool visible)
		{
			if ( visible == true )
			{
				noItemsLabel.Text = TWITTER_HAS_ITEMS;
			}
			else
			{
				var userManager = twitterDatasource as TwitterDataUserManager;
				var isMV = userManager != null && string.Compare (userManager.Username, "samplechannel", true)==0;
				noItemsLabel.Text = isMV ? TWITTER_HAS_ITEMS_MV : TWITTER_HAS_ITEMS;
			}
		}

		/// <summary>
		/// The tweets the list shows.
		/// </summary>
		System.Collections.Generic.IList<ITweet> items {
			// Without a DataSource a new empty list is returned each time, so Count is 0 and Any
			// is false.
			get { return DataSource ?? new System.Collections.Generic.List<ITweet> (); }
		}

		/// <summary>
		/// The ids of the tweets drawn so far.
		/// </summary>
		readonly System.Collections.Generic.List<string> currentlyDrawn = new System.Collections.Generic.List<string> ();

		/// <summary>
		/// The screen's item, or its entry, of the type operator (e.g. TWITTER_TIMELINE_SEARCH):
		/// the one whose TypeOperator setting names it; null when there is none.
		/// </summary>
		ApplicationItem ApplicationItemFromTypeOperator_OfType (string typeOperator)
		{
			return CurrentApplicationView.CurrentApplicationItem?.FetchApplicationItemFromTypeOperator (typeOperator);
		}

		nint Tag {
			get { return View.Tag; }
		}

		/// <summary>
		/// Returns its argument unchanged.
		/// </summary>
		bool applicationForceLayout_OfBool (bool force)
		{
			return force;
		}

		/// <summary>
		/// Lays the list out again; forced, at once.
		/// </summary>
		void SetNeedsViewDidLayout (nint tag, bool force)
		{
			View.SetNeedsLayout ();
			if (force)
				View.LayoutIfNeeded ();
		}

		ApplicationView applicationView ()
		{
			return ApplicationView.Current;
		}

		/// <summary>
		/// The toolbar of the list's navigation; null without one.
		/// </summary>
		UIToolbar ToolBar ()
		{
			return NavigationController?.Toolbar;
		}
	}
}
