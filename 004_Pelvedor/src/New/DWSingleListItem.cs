using CoreGraphics;
using Foundation;
using UIKit;

namespace Pelvedor.New
{
	/// <summary>
	/// A list row of one text, with a thin line under it; the last row of a list shows a white line instead.
	/// </summary>
	class DWSingleListItem : UITableViewCell
	{
		/// <summary>
		/// What the row shows: its text and whether it is marked as selected.
		/// </summary>
		internal class CellData
		{
			public string mainLbl;
			public bool Selected;
		}

		readonly UIView line;
		readonly UIView whiteLine;

		public DWSingleListItem (UITableViewCellStyle style, NSString reuseIdentifier) : base (style, reuseIdentifier)
		{
			line = new UIView { BackgroundColor = UIColor.LightGray };
			whiteLine = new UIView { BackgroundColor = UIColor.White, Hidden = true };
			ContentView.AddSubview (line);
			ContentView.AddSubview (whiteLine);
		}

		internal void Set (CellData data)
		{
			TextLabel.Text = data.mainLbl;
			Accessory = data.Selected ? UITableViewCellAccessory.Checkmark : UITableViewCellAccessory.None;
		}

		internal void Hideline ()
		{
			line.Hidden = true;
		}

		internal void ShowWhiteLine ()
		{
			whiteLine.Hidden = false;
		}

		public override void LayoutSubviews ()
		{
			base.LayoutSubviews ();
			var bottom = new CGRect (0, ContentView.Bounds.Height - 1, ContentView.Bounds.Width, 1);
			line.Frame = bottom;
			whiteLine.Frame = bottom;
		}
	}
}
