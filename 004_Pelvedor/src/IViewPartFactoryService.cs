using UIKit;

namespace Pelvedor
{
	/// <summary>
	/// Makes the view of a part of a widget's screen (e.g. the customer card) for its data.
	/// </summary>
	internal interface IViewPartFactoryService
	{
		UIView SourceControl { get; set; }

		object Data { get; set; }

		WidgetServices ServiceLocator { get; set; }

		CMSTemplate TemplateType { get; set; }

		UIView CreateView();
	}
}
