using CoreGraphics;
using UIKit;

namespace Pelvedor
{
	/// <summary>
	/// The page showing the app's information text.
	/// </summary>
	internal class InformationPage : UIViewController
	{
		readonly string text;

		public InformationPage(string text)
		{
			this.text = text;
		}

		public override void ViewDidLoad()
		{
			base.ViewDidLoad();
			View.BackgroundColor = UIColor.White;
			View.AddSubview(new UITextView(View.Bounds) { Text = text, Editable = false });
		}
	}
}
