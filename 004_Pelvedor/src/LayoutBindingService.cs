using System;
using UIKit;

namespace Pelvedor
{
	/// <summary>
	/// Binds a layout to the object it shows, in the view it is shown in; CompletedHander gets the
	/// view once it is bound.
	/// </summary>
	internal class LayoutBindingService
	{
		internal object ParentObject { get; set; }

		internal UIView SourceControl { get; set; }

		internal Action<object> CompletedHander { get; set; }

		/// <summary>
		/// The bound view.
		/// </summary>
		internal UIView View { get { return SourceControl; } }

		/// <summary>
		/// The layout is bound: the handler gets the view.
		/// </summary>
		internal void Completed()
		{
			if (CompletedHander != null && SourceControl != null)
				CompletedHander(SourceControl);
		}
	}
}
