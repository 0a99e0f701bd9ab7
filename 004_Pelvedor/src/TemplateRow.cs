using UIKit;

namespace Pelvedor
{
	/// <summary>
	/// One row of a layout template: the view it shows.
	/// </summary>
	class TemplateRow
	{
		internal UIView Content { get; set; }

		/// <summary>
		/// Lays the row's view out again after its values changed.
		/// </summary>
		internal void UpdateLayout()
		{
			if (Content != null) {
				Content.SetNeedsLayout();
				Content.LayoutIfNeeded();
			}
		}
	}
}
