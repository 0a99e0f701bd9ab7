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

		/// <summary>
		/// Builds the template's layout in the part's source control, bound to the part's data;
		/// gives the view it was built in.
		/// </summary>
		internal UIView ApplyLayout(LayoutTemplate template, IViewPartFactoryService part)
		{
			var target = part.SourceControl ?? WidgetView;
			// The template's data-field names the field a view shows, as a DataList layout's field does.
			template.Apply(target, Widgets.DataList.DataListLayoutTemplate.ToLayoutXml(template.StringRepresentation.Replace("data-field=", "field=")));
			template.DataBind(part.Data);
			return target;
		}

		/// <summary>
		/// Builds the named layout (empty when the app has no such file) for the part's data.
		/// </summary>
		internal UIView ApplyLayout(string layoutName, IViewPartFactoryService part)
		{
			return ApplyLayout(new LayoutTemplate(layoutName) { StringRepresentation = LayoutTemplate.EmptyDefinition }, part);
		}
	}
}
