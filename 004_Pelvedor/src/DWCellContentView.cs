using UIKit;

namespace Pelvedor
{
	/// <summary>
	/// The content of a holder cell: the one view it shows, sized to the cell's width.
	/// </summary>
	class DWCellContentView : UIView
	{
		UIView view;

		internal UIView View {
			get { return view; }
			set {
				if (view != null)
					view.RemoveFromSuperview ();
				view = value;
				if (view != null)
					AddSubview (view);
			}
		}
	}
}
