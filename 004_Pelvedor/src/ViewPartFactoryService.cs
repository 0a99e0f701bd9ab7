using UIKit;

namespace Pelvedor
{
	/// <summary>
	/// Makes the view of a part of a widget's screen for its data: a label of the data's name.
	/// </summary>
	internal class ViewPartFactoryService : IViewPartFactoryService
	{
		public UIView SourceControl { get; set; }

		public object Data { get; set; }

		public WidgetServices ServiceLocator { get; set; }

		public CMSTemplate TemplateType { get; set; }

		public UIView CreateView()
		{
			var content = Data as CMSListContent;
			return new DWLabel { Text = content != null ? content.Name : Data?.ToString() };
		}
	}
}
