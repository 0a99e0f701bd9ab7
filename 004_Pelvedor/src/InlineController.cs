using System;
using UIKit;

namespace Pelvedor
{
	/// <summary>
	/// A tab's stand-in controller that shows another screen (the external one) inside its tab bar controller.
	/// </summary>
	internal class InlineController : UIViewController
	{
		readonly TabbarController parent;

		public InlineController(TabbarController parent, UIViewController externalController)
		{
			this.parent = parent;
			ExternalController = externalController;
		}

		internal UIViewController ExternalController { get; }

		/// <summary>
		/// Selects the tab that shows this controller, as a tap on it does.
		/// </summary>
		internal void ForceSelect()
		{
			var tab = parent.TabFor(this);
			if (tab != null)
				parent.SelectItem(tab);
		}
	}
}
