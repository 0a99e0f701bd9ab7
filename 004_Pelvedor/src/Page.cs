using UIKit;

namespace Pelvedor
{
	/// <summary>
	/// A plain page of a master-detail screen: a title and the views added to it.
	/// </summary>
	internal class Page : UIViewController
	{
		internal Page(string title)
		{
			Title = title;
		}

		public override void LoadView()
		{
			View = new UIView(UIScreen.MainScreen.Bounds) { BackgroundColor = UIColor.White };
		}

		internal void AddViews(params UIView[] views)
		{
			View.AddSubviews(views);
		}
	}
}
