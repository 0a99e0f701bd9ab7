/*
 * Shows a list of feed items as a cover-flow carousel. AMInit builds the OpenFlowView and makes
 * this widget its data source, and HandleDataTaskCompleted passes the connector's result to
 * SetDataSource, which copies it into content, sizes the carousel and looks up children for the
 * first item. The carousel asks RequestImage for each cover's picture, and downloaded images are
 * resized, rounded and kept per cover name in imageProxies so later requests reuse them. Tapping a
 * cover pushes a controller built from the sub-item with that item's full story URL, and the
 * TaskCompleted event detaches the carousel and drops the image cache.
 */
using System;
using System.Collections.Generic;
using CoreAnimation;
using CoreGraphics;
using Foundation;
using UIKit;
using Pelvedor.Widgets.DataList;

namespace Pelvedor
{
	[Preserve (AllMembers = true)]
	[Widget ("RSS", WidgetSubType.Coverflow, "Coverflow")]
	internal class DWCoverFlow : DataWidgetBase<CMSListContent>, IOpenFlowDataSource
	{
		/// <summary>
		/// Image proxies keyed by each cover's ImageName and created on first request; a proxy in
		/// the Loaded state holds the finished image, so no new download is made for it.
		/// </summary>
		Dictionary<string, UIImageProxy> imageProxies;
		/// <summary>
		/// Items in cover order, so carousel index i maps to content[i]; only SetDataSource fills
		/// it.
		/// </summary>
		List<CMSListContent> content;

		OpenFlowView coverflow;
		/// <summary>
		/// Built from ApplicationItem.SubItem on the first cover tap and then reused for every
		/// later tap.
		/// </summary>
		ApplicationItem child;
		
		UIBarButtonItem currentBarButton;
		UILabel albumLabel;
		
		UIViewController rssDetailView;

		public DWCoverFlow ()
		{
		}

		public DWCoverFlow (IntPtr ptr)
		{
		}

		protected override void AMInit ()
		{
			imageProxies = new Dictionary<string, UIImageProxy> ();
			coverflow = new OpenFlowView (base.Frame);
			coverflow.NumberOfImages = 0;
			// As data source, this widget receives RequestImage calls for the covers the carousel
			// needs.
			coverflow.DataSource = this;
			coverflow.OnCoverClicked += HandleCoverClicked;
			base.View.Add (coverflow);
			
			// The 40 subtracted from the width leaves a 20pt margin on each side; BuildAlbumLabel
			// later replaces the frame but keeps this 30pt height.
			albumLabel = new UILabel (new CGRect (20f, 20f, base.View.Frame.Width - 40f, 30f));
			albumLabel.BackgroundColor = UIColor.Clear;
			albumLabel.TextColor = UIColor.FromRGBA (1f, 1f, 1f, 0.75f);
			albumLabel.Font = UIFont.SystemFontOfSize (24f);
			albumLabel.LineBreakMode = UILineBreakMode.Clip;
			content = new List<CMSListContent> ();
			
			// The widget is torn down through HandleTaskCompleted when this event fires.
			TaskCompleted += HandleTaskCompleted;
		}

		protected override void AMSetupControls ()
		{
			if (RootController is DataWidgetHosting)
			{
				(RootController as DataWidgetHosting).NavigationBar.BackgroundColor = UIColor.FromRGB (0.18f, 0.18f, 0.18f);
				(RootController as DataWidgetHosting).HideInfoView (0.3f);
			}
		}

		public override void ViewDidAppear (bool animated)
		{
			base.ViewDidAppear (animated);
			coverflow.SetCoverAt (0, true);
		}

		void SetAlbumTitle ()
		{
			// The index guard keeps the previous title when the list is empty or the centre index
			// falls outside content, e.g. an index of 0 with a count of 0.
			UIView.Animate (0.7f, () =>
			{
				int index = coverflow.CenterCoverIndex;
				if (index < 0 || index >= content.Count)
					return;
				CMSListContent current = content [index];
				if (!string.IsNullOrEmpty (current.HeadlineStripped))
				{
					albumLabel.Text = current.HeadlineStripped;
					BuildAlbumLabel ();
				}
			}, null);
		}

		void RemoveAlbumLabel ()
		{
			// The label is captured first, so the completion removes and disposes that exact label
			// instance.
			UILabel removeLabel = albumLabel;
			
			CGRect frame = removeLabel.Frame;
			removeLabel.Frame = new CGRect (20f, frame.Y, frame.Width, frame.Height);
			UIView.Animate (0.2, 0, UIViewAnimationOptions.CurveEaseOut, () =>
			{
				CGRect current = removeLabel.Frame;
				removeLabel.Frame = new CGRect (20f, current.Y + 20f, current.Width, current.Height);
			}, () =>
			{
				removeLabel.RemoveFromSuperview ();
				removeLabel.Dispose ();
				removeLabel = null;
			});
		}

		void BuildAlbumLabel ()
		{
			if (albumLabel.Superview == null)
				View.Add (albumLabel);
			CGRect rect = new CGRect (20f, View.Frame.Height - 50f, View.Frame.Width - 40f, albumLabel.Frame.Height);
			// The label starts 30pt below its target row and animates to 20pt above it. With a
			// view height of 1024, rect.Y is 974, so the label moves from 1004 up to 954.
			albumLabel.Frame = new CGRect (rect.X, rect.Y + 30f, rect.Width, rect.Height);
			UIView.Animate (0.3, 0, UIViewAnimationOptions.CurveEaseOut, () =>
			{
				albumLabel.Frame = new CGRect (rect.X, rect.Y - 20f, rect.Width, albumLabel.Frame.Height);
			}, null);
		}

		protected override void ViewDidStart ()
		{
			View.Viewname (new string[]
				{
					"CoverFlow",
					ApplicationItem.Name
				});
		}

		protected override void SetDataSource (ICollection<CMSListContent> data)
		{
			// A null collection keeps the old items, but the cover count and the recentring below
			// still run.
			if (data != null)
			{
				content.Clear ();
				
				// Only references are copied, so later changes to the caller's collection are not
				// seen here.
				foreach (CMSListContent item in data)
					content.Add (item);
			}
			coverflow.NumberOfImages = content.Count;
			coverflow.SetCoverAt (0, true);
			
			// Only the first item becomes the child data context.
			if (content.Count >= 1)
			{
				childDataContext = new CMSListContent[]
					{
						content [0],
					};
				ApplicationItem.ChildrenLookup (null, childDataContext);
			}
			SetAlbumTitle ();
		}

		void HandleTaskCompleted (object sender, EventArgs e)
		{
			CleanUp ();
			// After this, imageProxies is null and the carousel has no data source.
			coverflow.NumberOfImages = 0;
			coverflow.DataSource = null;
			child = null;
			imageProxies.Clear ();
			imageProxies = null;
		}

		internal override void CleanUp ()
		{
			base.CleanUp ();
		}

		void HandleCoverClicked (object sender, EventArgs e)
		{
			CMSListContent cMSListContent = content [coverflow.ClickedCoverIndex];
			// Items without a FullStoryUrl ignore the tap.
			if (!string.IsNullOrEmpty (cMSListContent.FullStoryUrl))
			{
				if (child == null)
					child = ApplicationItem.SubItem;
				child.Lookup = new string[]
					{
						cMSListContent.FullStoryUrl,
					};
				// Each tap builds a new detail controller, which replaces the previous one in
				// rssDetailView.
				rssDetailView = child.ToController (null);
				NavigationController.PushViewController (rssDetailView, true);
			}
		}

		public void RequestImage (OpenFlowView view, int index)
		{
			if (!imageProxies.ContainsKey (coverflow.GetCoverAt (index).ImageName))
				imageProxies.Add (coverflow.GetCoverAt (index).ImageName, new UIImageProxy ());
			var proxy = imageProxies [coverflow.GetCoverAt (index).ImageName];
			// An already loaded image is reused without a new request and applied to the cover.
			if (proxy.State == ProxyState.Loaded)
			{
				if (coverflow != null && coverflow.GetCoverAt (index) != null)
					UpdateCoverflowForIndex (index, proxy.Image);
				return;
			}
			// When the image is not loaded yet, every call starts a new request; its callback
			// marshals to the main thread and checks the cover still exists.
			var requestor = new ImageRequestor ();
			requestor.CacheRequest = (UIImage image, ICacheRequest<string> request) => InvokeOnMainThread (delegate
			{
				if (coverflow != null && coverflow.GetCoverAt (index) != null)
					UpdateCoverflowForIndex (index, image);
			});
			// Only indices inside content are fetched. The thumbnail's width placeholder is
			// replaced by the current view width, e.g. 768 for a 768pt-wide view.
			if (content.Count > index)
				requestor.ExecuteRequest (content [index].Thumbnail.Replace ("%%iPadPortraitWidth%%", View.Frame.Width.ToString ()), 200f);
		}

		void UpdateCoverflowForIndex (int index, UIImage image)
		{
			this.InvokeOnMainThread (() =>
			{
				try
				{
					// The image is rebuilt at its own scale and orientation, shrunk to fit 200x200
					// and given 10pt rounded corners. Any exception is caught and ignored, so the
					// cover stays as it was.
					UIImage uIImage = new UIImage (image.CGImage, image.CurrentScale, image.Orientation).ChangeSizeToMax (200f, 200f).ImageWithRoundedCorners (10f);
					if (imageProxies [coverflow.GetCoverAt (index).ImageName] != null)
					{
						imageProxies [coverflow.GetCoverAt (index).ImageName].Image = uIImage;
						imageProxies [coverflow.GetCoverAt (index).ImageName].State = ProxyState.Loaded;
					}
					coverflow.SetImage (uIImage, index);
				}
				catch
				{
				}
			});
		}

		/// <summary>
		/// The cover view is made with the screen's view; then the feed is loaded: its data task
		/// is initialized (the feed is fetched when there are no items yet) and completed.
		/// </summary>
		public override void ViewDidLoad ()
		{
			InitializeComponent ();
			base.ViewDidLoad ();
			DataTaskInitialized ();
			DataTaskCompleted ();
		}

		/// <summary>
		/// The connector's feed items become the covers.
		/// </summary>
		internal override void HandleDataTaskCompleted ()
		{
			// The result is used only when it is an ICollection of CMSListContent; the base
			// completion runs either way.
			var items = ActiveDataConnector?.DataSource?.Result as ICollection<CMSListContent>;
			if (items != null)
				SetDataSource (items);
			base.HandleDataTaskCompleted ();
		}
	}
}
