using UIKit;

namespace Pelvedor
{
	/// <summary>
	/// A named view of a template row whose look the layout provider gives (a label, a web text).
	/// </summary>
	class PromptView<TLayoutProvider> : UIView
	{
		internal string Name { get; set; }

		internal UIImage Image { get; set; }
	}
}
