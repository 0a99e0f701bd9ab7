namespace Pelvedor
{
	partial class TwitterLauncher
	{
		/// <summary>
		/// True when the launcher shows as a row of its container's list, false as an icon.
		/// </summary>
		internal bool ShowsAsList { get; private set; }

		/// <summary>
		/// Shows the launcher as its container shows its entries: as a list row or as an icon.
		/// </summary>
		internal void RedesignIcon (bool asList)
		{
			ShowsAsList = asList;
		}

		/// <summary>
		/// Opened, the launcher shows the timeline of its item's account (its User).
		/// </summary>
		protected override void AMSetupControls ()
		{
			base.AMSetupControls ();
			var timeline = new TwitterTimeLineViewController ();
			timeline.BindApplicationItem (Item, false);
			AddChildViewController (timeline);
			timeline.View.Frame = View.Bounds;
			View.AddSubview (timeline.View);
			timeline.DidMoveToParentViewController (this);
		}
	}
}
