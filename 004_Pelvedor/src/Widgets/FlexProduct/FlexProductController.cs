using System;

namespace Pelvedor.Widgets.FlexProduct
{
	/// <summary>
	/// The screen of a product application; its root item names the products it shows
	/// ("TargetApplicationItem").
	/// </summary>
	internal class FlexProductController : WidgetBase
	{
		public FlexProductController()
		{
		}

		public FlexProductController(IntPtr ptr) : base(ptr)
		{
		}
	}
}
