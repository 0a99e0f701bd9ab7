/*
 * Adds a pull-to-refresh header to a table view. Initialize builds a TodayUIRefreshControl holding
 * a status label, a last-update label, a spinner and an optional arrow, and Layout keeps them
 * placed above the content. A pull reaches OnPullToRefresh, which raises PullToRefresh. The
 * handler that Initialize subscribes shows the loading look and awaits the task set through
 * CreatePullToRefreshTask. EndPullToRefresh, called once that work is done, restores the idle look
 * and stamps the current time. Layout runs after subview layout, reloads, time changes and
 * parallax notifications, and finishes by raising LayoutParallaxViews.
 */
using System;
using System.Threading.Tasks;
using Pelvedor.IoC;
using Pelvedor.Scripting;
using Foundation;
using UIKit;

namespace Pelvedor
{
	internal partial class PullToRefreshTableView : UITableView, IParallaxHost
	{
		/// <summary>
		/// Write-only; false hides the control instead of removing it, and requires Initialize to
		/// have created it.
		/// </summary>
		internal bool CanRefresh {
			set {
				refreshControl.Hidden = !value;
				Layout();
			}
		}

		TodayUIRefreshControl refreshControl;
		/// <summary>
		/// The work a pull starts; HandlePullToRefresh awaits it, so it must be set before the
		/// first pull.
		/// </summary>
		Func<Task> ptrHandler;

		UILabel statusLabel;
		UILabel lastUpdateTimeLabel;

		/// <summary>
		/// Null until the first SetLastUpdateTime or EndPullToRefresh; until then Layout neither
		/// fills nor places the last-update label.
		/// </summary>
		NSDate lastUpdateDate;
		UIActivityIndicatorView statusActivity;
		UIImageView arrowUpImageView;

		float arrowUpAngle;

		NSObject parallaxHandlerObserver;

		internal Func<Task> CreatePullToRefreshTask {
			set { ptrHandler = value; }
		}

		public event EventHandler PullToRefresh;

		/// <summary>
		/// Raised at the end of each Layout so parallax views can follow the header.
		/// </summary>
		public event Action LayoutParallaxViews;

		internal void Initialize()
		{
			// A layout request posted under this notification name re-runs Layout; the observer
			// token is kept so Dispose can release it.
			parallaxHandlerObserver = NSNotificationCenter.DefaultCenter.AddObserver ("ParallaxHandlerDidRequestLayout", obj => {
				Layout();
			});

			// The built-in colours apply unless RefreshView supplies its own non-null background
			// or text colour.
			UIColor view_color = pullToRefreshViewColor;
			UIColor text_color = pullToRefreshTextColor;

			if (RefreshView != null)
			{
				if (RefreshView.BackgroundColor != null)
					view_color = RefreshView.BackgroundColor;
				if (RefreshView.TextColor != null)
					text_color = RefreshView.TextColor;
			}

			refreshControl = new TodayUIRefreshControl(this) { BackgroundColor = view_color };

			statusLabel = new UILabel {
				Text = PullToRefreshText,
				TextAlignment = UITextAlignment.Center,
				TextColor = text_color,
			};

			if (RefreshView != null)
			{
				// With a RefreshView both labels use its font, at 17 and 15 points; without one
				// the status label uses the system font and the time label keeps its default.
				statusLabel.Font = UIFont.FromName (RefreshView.FontName, 17);
				lastUpdateTimeLabel = new UILabel {
					Font = UIFont.FromName (RefreshView.FontName, 15),
					TextAlignment = UITextAlignment.Center,
					TextColor = text_color,
				};
			} else {
				statusLabel.Font = UIFont.SystemFontOfSize (17);
				lastUpdateTimeLabel = new UILabel {
					TextAlignment = UITextAlignment.Center,
					TextColor = text_color,
				};
			}

			refreshControl.Add (statusLabel);
			refreshControl.Add (lastUpdateTimeLabel);

			statusActivity = new UIActivityIndicatorView (UIActivityIndicatorViewStyle.White);
			refreshControl.Add (statusActivity);

			// The arrow is optional: if loading it throws, arrowUpImageView stays null and every
			// later use checks for that.
			try {
				var image = UIImage.FromBundle ("arrow_white.png");
				arrowUpImageView = new UIImageView (image);
				refreshControl.Add (arrowUpImageView);
			} catch(Exception e) {
				Console.WriteLine ("Failed to load up image because of \n " + e);
			}

			// Layout needs refreshControl and statusLabel, which exist only from this point, so
			// the first call comes at the end.
			PullToRefresh += HandlePullToRefresh;
			Layout();
		}

		/// <summary>
		/// The label shows the prefix followed by the month abbreviation, day, and 12-hour time
		/// with an AM/PM marker.
		/// </summary>
		internal virtual void SetLastUpdateTime(DateTime date)
		{
			Console.WriteLine("Set last update: " + date);
			lastUpdateDate = (NSDate)date;
			NSDateFormatter formatter = new NSDateFormatter {
				DateFormat = "MMM d, h:mm a"
			};

			lastUpdateTimeLabel.Text = PullToRefreshLastUpdateString + " " + formatter.ToString (lastUpdateDate);
			Layout();
		}

		internal virtual void EndPullToRefresh()
		{
			// Marshalled to the main thread, so the pull task may call this from any thread.
			InvokeOnMainThread (() => {
				lastUpdateDate = (NSDate)DateTime.Now;
				NSDateFormatter formatter = new NSDateFormatter {
					DateFormat = "MMM d, h:mm a"
				};

				lastUpdateTimeLabel.Text = PullToRefreshLastUpdateString + " " + formatter.ToString (lastUpdateDate);

				statusLabel.Text = PullToRefreshText;
				statusActivity.StopAnimating ();
				if(arrowUpImageView != null) {
					arrowUpImageView.Hidden = false;
				}
				refreshControl.EndRefreshing ();
				Layout();
			});
		}

		/// <summary>
		/// Runs for each PullToRefresh event; the spinner keeps turning until EndPullToRefresh is
		/// called.
		/// </summary>
		async void HandlePullToRefresh(object sender, EventArgs e)
		{
			// The loading constant is not blank, so with the constants as shown the label reads
			// "Loading...".
			string updateOnPullText = PullToRefreshUpdateOnPullString;
			if (!string.IsNullOrWhiteSpace (updateOnPullText))
				statusLabel.Text = updateOnPullText;
			else
				statusLabel.Text =  PullToRefreshReleaseString;
			statusActivity.StartAnimating ();
			if(arrowUpImageView != null) {
				arrowUpImageView.Hidden = true;
			}
			Layout();

			await ptrHandler();
		}

		public override void LayoutSubviews()
		{
			base.LayoutSubviews();
			Layout();
		}

		public override void ReloadData()
		{
			base.ReloadData();
			Layout();
		}

		#pragma warning disable 618
		/// <summary>
		/// Places everything relative to the table's current frame and rewrites the time label, so
		/// it is cheap to call again but needs Initialize to have run.
		/// </summary>
		void Layout()
		{
			// The y value works out to H − 65 − H = −65, so the 65-point-high control sits just
			// above the content's top edge.
			refreshControl.Frame = new CoreGraphics.CGRect(0.0f, (Frame.Size.Height - 65) - Frame.Size.Height, Frame.Size.Width, 65);

			// Interface (Activity indicator + Arrow Image + Text
			if(statusActivity != null) {
				// Inside the 65-point control the spinner is at y 0 and the arrow at y 10, both 20
				// points square and shifted 20 points left of the centre.
				statusActivity.Frame = new CoreGraphics.CGRect (Frame.Width / 2 - 20, refreshControl.Frame.Height - 65, 20, 20);
				statusActivity.AutoresizingMask = UIViewAutoresizing.FlexibleLeftMargin | UIViewAutoresizing.FlexibleRightMargin | UIViewAutoresizing.FlexibleTopMargin | UIViewAutoresizing.FlexibleBottomMargin;
			}

			if(arrowUpImageView != null) {
				arrowUpImageView.Frame = new CoreGraphics.CGRect (Frame.Width / 2 - 20, refreshControl.Frame.Height - 55, 20, 20);
				arrowUpImageView.AutoresizingMask = UIViewAutoresizing.FlexibleLeftMargin | UIViewAutoresizing.FlexibleRightMargin | UIViewAutoresizing.FlexibleTopMargin | UIViewAutoresizing.FlexibleBottomMargin;
			}

			statusLabel.Frame = new CoreGraphics.CGRect (Frame.Width / 2 - 125, refreshControl.Frame.Height - 65, 250, 20);
			statusLabel.AutoresizingMask = UIViewAutoresizing.FlexibleLeftMargin | UIViewAutoresizing.FlexibleRightMargin | UIViewAutoresizing.FlexibleTopMargin | UIViewAutoresizing.FlexibleBottomMargin;
			// Setting the layer position after the frame moves the label's centre to 50 points
			// down, so the frame's y of 0 does not hold.
			statusLabel.Layer.Position = new CoreGraphics.CGPoint (Frame.Width/2, refreshControl.Frame.Height - 15);

			if(lastUpdateDate != null) {
				NSDateFormatter formatter = new NSDateFormatter {
					DateFormat = "MMM d, h:mm a"
				};

				lastUpdateTimeLabel.Text = PullToRefreshLastUpdateString + " " + formatter.ToString (lastUpdateDate);
				// 65 − 80 gives y −15, placing the time label 15 points above the control's top.
				lastUpdateTimeLabel.Frame = new CoreGraphics.CGRect (Frame.Width / 2 - 125, refreshControl.Frame.Height - 80, 250, 20);
				lastUpdateTimeLabel.AutoresizingMask = UIViewAutoresizing.FlexibleLeftMargin | UIViewAutoresizing.FlexibleRightMargin | UIViewAutoresizing.FlexibleTopMargin | UIViewAutoresizing.FlexibleBottomMargin;
			}

			// A failing parallax handler is logged and ignored, so layout itself never throws from
			// it.
			try {
				if (LayoutParallaxViews != null)
					LayoutParallaxViews ();
			}
			catch (Exception ex)
			{
				Console.WriteLine ("PullToRefreshTableView Layout exception: " + ex.ToString ());
			}
		}

		/// <summary>
		/// Clears the event, the handler and the observer token before the base dispose, so no pull
		/// or notification reaches this view afterwards.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			PullToRefresh = null;
			ptrHandler = null;

			parallaxHandlerObserver?.Dispose();
			parallaxHandlerObserver = null;

			statusActivity?.Dispose();
			statusActivity = null;

			arrowUpImageView?.Dispose();
			arrowUpImageView = null;

			base.Dispose(disposing);
		}

		#pragma warning restore 618

		const string PullToRefreshText = "Pull down to refresh";
		const string PullToRefreshReleaseString = "Release to refresh";
		const string PullToRefreshUpdateOnPullString = "Loading...";
		const string PullToRefreshLastUpdateString = "Last updated:";

		static readonly UIColor pullToRefreshViewColor = UIColor.FromRGB (226, 231, 237);
		static readonly UIColor pullToRefreshTextColor = UIColor.FromRGB (87, 108, 137);

		/// <summary>
		/// The look of the refresh view; null keeps the defaults. Read by Initialize.
		/// </summary>
		internal RefreshViewStyle RefreshView { get; set; }

		/// <summary>
		/// A pull on the refresh control: the table's refresh starts.
		/// </summary>
		internal void OnPullToRefresh ()
		{
			// Does nothing when no handler is subscribed, which holds until Initialize runs.
			PullToRefresh?.Invoke (this, EventArgs.Empty);
		}
	}
}
