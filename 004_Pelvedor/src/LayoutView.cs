using UIKit;

namespace Pelvedor
{
	/// <summary>
	/// A slot of a layout, found by its content id, that a control puts its own views in; it may
	/// show a text until then.
	/// </summary>
	internal class LayoutView : UIView
	{
		internal int ContentId { get; set; }

		internal string Text { get; set; }
	}
}
