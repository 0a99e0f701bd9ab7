using UIKit;

namespace Pelvedor
{
	/// <summary>
	/// Lays view parts out in a widget's view.
	/// </summary>
	internal class ViewService
	{
		internal UIView WidgetView { get; set; }

		internal UIViewController WidgetViewController { get; set; }

		/// <summary>
		/// Shows the part's view in its source control, placed as the layout parameters say.
		/// </summary>
		internal void ApplyLayout(DWLayoutParam layout, IViewPartFactoryService part)
		{
			var view = part.CreateView();
			var layoutView = part.SourceControl as DWFrameLayout;
			if (layoutView != null)
				layoutView.AddControl(view, layout ?? new DWLayoutParam(SizingType.MatchParent, SizingType.WrapContent));
			else if (part.SourceControl != null)
				part.SourceControl.AddSubview(view);
		}
	}
}
