/*
 * Shows one feed item from a list as an HTML page with a share button, and lets the host page to
 * the item before or after it. Setting ApplicationItem pulls the list from CurrentDataWidget,
 * resolves the active item from the stored item or index, and runs Setup. Setup applies the theme
 * layout, loads the web view data and places the share button. Update builds the date and image
 * HTML, waiting for the image through ImageCache when needed, and hands the result to LoadHtml,
 * which fills the main template once the page reports ready. Next and Previous build
 * ApplicationItems for neighbouring rows, and Initialize jumps to a given row.
 */
using System;

using Foundation;
using UIKit;
using Pelvedor;
using CoreGraphics;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.IO;
using ObjCRuntime;

namespace Pelvedor
{
	internal class RssDetailViewController : DataWidgetBase<CMSListContent>, IApplyTheme, IAMNextPrevious, IAMUpdateable
	{
		/// <summary>
		/// PADDING and BUTTONWIDTH place the share button in the top right corner of the view.
		/// </summary>
		float PADDING = 10F;
		float BUTTONHEIGHT = 70F;
		float BUTTONWIDTH = 70F;

		List<CMSListContent> datasource;
		CMSListContent activeItem;
		/// <summary>
		/// Position of activeItem in datasource; it is used as the fallback when the stored item is
		/// not found in the list.
		/// </summary>
		int index;

		UIScrollView scrollView;

		UILabel headlineLabel;
		UILabel dateLabel;
		UIView transparentView;

		bool isPlaatjeKlikbaar;
		bool showDate, showImage;
		bool readMoreDisabled;
		bool readMoreOpenExternal;

		UIButton moreButton;
		UIButton shareButton;
		bool pageNavigation;
		bool alreadyHasData;
		
		DWImageView pageCurlImage;
		
		public int Index
		{
			set { index = value; }
		}
		
		float _pageCurlOffset;
		public float PageCurlOffsetForTitle {
			set { _pageCurlOffset = value; }
		}
		
		public delegate string GetImageUrlEvent(CMSListContent activeItem);
		public event GetImageUrlEvent GetImageUrl;

		public void UpdateFromApplicationItem(ApplicationItem newItem)
		{

		}
		public System.Collections.IList CurrentCollection { get { return datasource; } }
		public object CurrentItem { get { return activeItem; } }

		public RssDetailViewController(List<CMSListContent> datasource, CMSListContent activeItem) : base()
		{
			this.datasource = datasource;
			this.activeItem = activeItem;
			this.HasLeftRightSwiping = true;
		}

		public RssDetailViewController(List<CMSListContent> datasource, CMSListContent activeItem, bool withPageCurl) : base()
		{
			this.datasource = datasource;
			this.activeItem = activeItem;
			this.HasLeftRightSwiping = true;
		}

		/// <summary>
		/// Only the index is stored here; FindActiveItem later picks the item at that position.
		/// </summary>
		public RssDetailViewController(List<CMSListContent> datasource, int index) : base()
		{
			this.datasource = datasource;
			this.index = index;
			this.HasLeftRightSwiping = true;
		}
		
		public RssDetailViewController() : base() {	}

		public RssDetailViewController(IntPtr ptr) : base (ptr) { }

		public override void ViewDidLoad ()
		{
			base.ViewDidLoad ();
		}

		public override ApplicationItem ApplicationItem
		{
			// The order matters: the collection has to be read before FindActiveItem, and the item
			// has to be resolved before Setup, which leaves for the root when there is none.
			set
			{
				base.ApplicationItem = value;
				datasource = CurrentDataWidget.CurrentCollection;
				FindActiveItem();
				Setup ();
			}
		}

		/// <summary>
		/// A stored item found in the list wins and updates index; otherwise index is used if it is
		/// in range. Example: with the item absent, index 3 and 5 rows, row 3 becomes active; with
		/// index 7, activeItem stays as it was.
		/// </summary>
		private void FindActiveItem()
		{
			if(datasource.IndexOf(activeItem) >= 0)
			{
				index = datasource.IndexOf(activeItem);
			}
			
			if(index < datasource.Count)
				this.activeItem = datasource[index];
		}

		private void Setup ()
		{
			// With no item to show, the navigation stack goes back to its root instead of drawing
			// anything.
			if (activeItem == null) {
				this.NavigationController.PopToRootViewController (true);
				return;
			}
				
			// An empty set of theme objects falls back to SetupControls; otherwise each object
			// lays out the view.
			ApplyThemeLayout ("scaleableview", objects => {
				if (objects.Length == 0)
					SetupControls();
				else 
				{
					foreach (var o in objects) o.ApplyToView(View);
				}
			});
			LoadWebViewData ();

			// The share button shares the article's link.
			if (shareButton == null) {
				shareButton = new UIButton (UIButtonType.System);
				shareButton.SetTitle ("Share", UIControlState.Normal);
				shareButton.TouchUpInside += GeneralShareEventHandler;
			}
			shareButton.Frame = new CGRect (View.Bounds.Width - BUTTONWIDTH - PADDING, PADDING, BUTTONWIDTH, 44);
			View.AddSubview (shareButton);
		}

		private void SetupControls ()
		{
			View.BackgroundColor = UIColor.White;
			
			var bgImage = ApplyThemeBackground ();

			// When OSMajorVersion(7) is false, the method stops here and the background web view's
			// bounce is left unchanged.
			if (!OSVersionCheck.OSMajorVersion (7)) return;

			var webview = bgImage as UIWebView;
			if (webview != null)
				webview.ScrollView.Bounces = false;
		}

		/// <summary>
		/// Shares the link when the item has a Url; otherwise shares the description and the name
		/// as text, each only when it is not blank. With none of these, the sheet opens with an
		/// empty list.
		/// </summary>
		private void GeneralShareEventHandler (object sender, EventArgs args)
		{
			var items = new List<NSObject> ();
			if (activeItem == null) {
				return;
			}

			if (!string.IsNullOrWhiteSpace (activeItem.Url)) {
				items.Add (NSUrl.FromString (activeItem.Url));
			} else {
				if (!string.IsNullOrWhiteSpace (activeItem.Description))
					items.Add (NSString.FromData (NSData.FromString (activeItem.Description), NSStringEncoding.UTF8));
				if (!string.IsNullOrWhiteSpace (activeItem.Name))
					items.Add (NSString.FromData (NSData.FromString (activeItem.Name), NSStringEncoding.UTF8));
			}

			// Assigning to a contact, copying, and the reminders extension are removed from the
			// share sheet.
			var activityController = new UIActivityViewController (items.ToArray (), null) {
				ExcludedActivityTypes = new NSString[] {
					UIActivityType.AssignToContact,
					UIActivityType.CopyToPasteboard,
					(NSString)"com.apple.reminders.RemindersEditorExtension"
				}
			};

			PresentViewController (activityController, true, null);
		}
		
		/// <summary>
		/// The HTML grows in a fixed order, the date first and then the image. Without an image it
		/// is loaded at once; with one, loading waits for the DownloadImage callback and runs on
		/// the main thread.
		/// </summary>
		private void Update ()
		{
			var item = activeItem;
			string HTML = "";

			if (showDate) {
				var date = item.SortDate;
				// The format gives day/month/year, a dash, and the hour without a leading zero
				// with two-digit minutes.
				HTML = "<div id=\"date\"><strong><font size=\"2\">" + date.ToString ("dd/MM/yyyy - H:mm") + "</font></strong></div>";
			}

			if (item.ImageId != null) {
				if (showImage) {
					var screenBounds = this.WindowBounds ();
					float padding = 0;

					// Example: an iPad in landscape 1024 wide gives padding 300, width 724 and
					// height 543; in portrait the padding is 200, and on phones it is 0.
					if (LayoutManager.Current.IsPad && screenBounds.Width > screenBounds.Height)
						padding = 300;
					else if (LayoutManager.Current.IsPad)
						padding = 200;

					var width = (screenBounds.Width - padding);
					var height = width * 3 / 4;

					var webUrl = item.ImageId.AddProtocolToString ();
					// Only the inner path is used here; on failure the callback receives nulls.
					DownloadImage (webUrl, (aspectRatio, innerPath) => {
						InvokeOnMainThread (() => {
							var tag = $"<br/><div id=\"image\"><img src='{innerPath}' style='width:100%'></div>";
							if (!isPlaatjeKlikbaar) {
								HTML += tag;
							} else {
								// Clickable images use the plaatje-klikbaar.html template, whose
								// placeholders get the path, a 50% width and both ratios; with
								// width 724 and height 543, ratio is 0.75 and ratio2 about 1.333.
								string content = WidgetBase.CreateHTMLString ("plaatje-klikbaar.html");

								content = content.Replace ("{imageurl}", innerPath);
								content = content.Replace ("{widthpercentage}", "50%");
								content = content.Replace ("{ratio}", (height / width).SafeToInvariantString ());
								content = content.Replace ("{ratio2}", (width / height).SafeToInvariantString ());

								HTML += content;
							}

							LoadHtml (HTML);
						});
					});
				} else {
					LoadHtml (HTML);
				}
			} else {
				LoadHtml (HTML);
			}
		}

		/// <summary>
		/// calledOnDone makes onDone run at most once, even if GetImagePath calls back again. An
		/// error or empty path gives nulls. A readable image gives its height-to-width ratio and
		/// cached file name. An unreadable file is deleted, a new download is started, and nulls
		/// are returned.
		/// </summary>
		private void DownloadImage (string url, Action<string, string> onDone)
		{
			bool calledOnDone = false;

			ImageCache.Instance.GetImagePath (url, (s, e) => {
				if (calledOnDone)
					return;

				if (e.HadError || string.IsNullOrWhiteSpace (e.FilePath)) {
					calledOnDone = true;
					onDone (null, null);
					return;
				}

				var originalUrl = url.RemoveProtocolFromString ();
				// The suffix is appended before the name is taken, so for example .../pic.jpg
				// becomes pic.jpg!cache.
				var imageFile = Path.GetFileName ($"{e.FilePath}!cache");

				UIImage setImage = UIImage.FromFile (e.FilePath);
				if (setImage != null) {
					// Example: an image 600 high and 800 wide gives 0.75.
					nfloat aspectRatio = setImage.Size.Height / setImage.Size.Width;

					if (onDone != null) {
						calledOnDone = true;
						onDone (aspectRatio.ToString (), imageFile);
					}
				} else {
					// Failures of the delete and of the new download are logged, not thrown, so
					// onDone is still reached.
					var badFile = e.FilePath;
					try {
						File.Delete (e.FilePath);
					} catch (Exception ex) {
						Console.WriteLine ($"Exception while deleting file {badFile}");
						ex.Log ();
					}

					try {
						ImageCache.Instance.DownloadImageAsync (originalUrl);
					} catch (Exception ex) {
						ex.Log ();
					}

					calledOnDone = true;
					onDone (null, null);
				}
			});
		}

        /// <summary>
        /// Update is hooked to ImageCache's ImageDownloaded event through a weak handler and is
        /// also run once right away; each download event rebuilds the whole page on the main
        /// thread.
        /// </summary>
        private void LoadWebViewData()
        {
            Action update = () => InvokeOnMainThread(() => Update());
            Action apply = () => update();
            
            // If the image is not in the local storage we should know when we downloaded it to update the UI.
            WeakEventManager.AddWeakEvent(typeof(ImageCache).GetTypeInfo().GetDeclaredEvent("ImageDownloaded"), apply, ImageCache.Instance);

            apply();
        }

		/// <summary>
		/// Content is set to the main template, and onReady is stored so it runs when the page
		/// calls ReadyForNavigation. At that point it sets the JavaScript variables and item
		/// fields, then parses html and the item's own HTML.
		/// </summary>
		private void LoadHtml (string html)
		{
			ContentType = "rssdetail";

			Action<string> onReady = (str) => {
				SetJavascriptVariable ("contenttype", "rssdetail");
				SetJavascriptVariable ("isLink", "0");
				SetJavascriptVariable ("articleUrl", ""); // not used here, but needed for check on rssdetail
				// An empty author is sent as a single space.
				var author = string.IsNullOrEmpty (activeItem.Author) ? " " : (activeItem.Author);
				SetHTMLData (author, activeItem.ArticleSubtitle, activeItem.ParagraphHeader, activeItem.ParagraphTitle, activeItem.ParagraphSubtitle);

				ParseHTML (html);
				RssHelper.ParsHTML (activeItem, showImage, DownloadImage, ParseHTML);
			};

			Content = WidgetBase.CreateHTMLString ("html-widgets-main.html");

			ReadyForNavigation = (content, y) => onReady (content);
			
			if (Content != null) {
				// The content is loaded either through LoadWebViewContent or into a new UIWebView
				// added to scrollView.
				bool shouldLetUITableViewHandleTheInteraction = ShouldLetUITableViewHandleTheInteraction;
				
				if (shouldLetUITableViewHandleTheInteraction) {
					LoadWebViewContent(Unhacked, Content);
				} else {
					var webview = new UIWebView (View.Bounds);
					webview.Opaque = false;
					webview.UserInteractionEnabled = true;
					// The base URL is CurrentFolder, so relative paths in the template resolve
					// there.
					webview.LoadHtmlString (Content, new NSUrl (Variabeles.CurrentFolder, true));
					
					webview.ContentMode = UIViewContentMode.Redraw;
					webview.ScrollView.SizeToFit ();
					webview.ScrollView.ScrollEnabled = true;
					webview.ScrollView.ShowsHorizontalScrollIndicator = true;
					webview.ScrollView.ShowsVerticalScrollIndicator = true;
					webview.ScrollView.Bounces = false;
					// Equal minimum and maximum zoom of 1 turn pinch zoom off.
					webview.ScrollView.MinimumZoomScale = 1;
					webview.ScrollView.MaximumZoomScale = 1;
					
					if (OSVersionCheck.OsIsIos7 () && string.IsNullOrEmpty(Variabeles.CurrentFolder) && string.IsNullOrEmpty(NSBundle.MainBundle.ResourcePath)) {
						Content = Content.Replace ("file://", "/var");
						webview.LoadHtmlString (Content, new NSUrl (Variabeles.CurrentFolder));
					}
					
					scrollView.AddSubview(webview);
					scrollView.ScrollEnabled = true;
					
					if (OSVersionCheck.OsIsIos7 ())
						GlobalEventWatcher.Notify (Content);
					
					// Both titles fall back to empty text when the item has no name.
					PageTitle = activeItem.Name ?? "";
					NavigationPageTitle = activeItem.Name ?? "";
				}
			}
		}

		public event EventHandler DidFinishFetchingItems;

		/// <summary>
		/// Makes the item's feed item (its data object) the active one and shows it.
		/// </summary>
		public void Initialize(ApplicationItem item)
		{
			// The page switches only when the row is in the list, but DidFinishFetchingItems fires
			// in every case.
			var row = item == null ? null : item.DataObject as CMSListContent;
			if (row != null && datasource != null && datasource.IndexOf(row) >= 0) {
				activeItem = row;
				index = datasource.IndexOf(row);
				Setup ();
			}
			var handler = DidFinishFetchingItems;
			if (handler != null)
				handler(this, EventArgs.Empty);
		}

		public ApplicationItem Next { get { return Neighbour(1); } }

		public ApplicationItem Previous { get { return Neighbour(-1); } }

		/// <summary>
		/// An item for the feed item the offset away from the active one; null past either end.
		/// </summary>
		ApplicationItem Neighbour(int offset)
		{
			// Example: with 5 rows and the active item at 4, Next asks for index 5 and gets null,
			// and Previous gives row 3. An active item not in the list gives -1, and null both
			// ways.
			int at = datasource == null ? -1 : datasource.IndexOf(activeItem);
			int i = at + offset;
			if (at < 0 || i < 0 || i >= datasource.Count)
				return null;
			// The new item copies Widget, WidgetId and Parent from the current one, so the
			// neighbour opens in the same widget.
			return new ApplicationItem {
				Caption = datasource[i].Name,
				DataObject = datasource[i],
				Widget = ApplicationItem?.Widget,
				WidgetId = ApplicationItem?.WidgetId,
				Parent = ApplicationItem?.Parent
			};
		}
	}
}
