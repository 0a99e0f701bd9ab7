using System;
using UIKit;

namespace Pelvedor
{
	/// <summary>
	/// An inline tab whose screen is shown highlighted with the appearance while it is selected.
	/// </summary>
	internal class SelectedInlineController<TAppearance, TButton> : InlineController
	{
		public SelectedInlineController(TabbarController parent, WidgetBase innerController, TAppearance appearance, TButton button, string title, int index, int badge)
			: base(parent, innerController)
		{
			InnerController = innerController;
			Appearance = appearance;
		}

		internal WidgetBase InnerController { get; }

		internal TAppearance Appearance { get; }
	}
}
