using UIKit;

namespace Pelvedor
{
	/// <summary>
	/// The button of a lock's layout that tries to open it.
	/// </summary>
	internal class BBLockButton : DWButton
	{
		/// <summary>
		/// The content id of the layout's slot the button stands for.
		/// </summary>
		internal int ContentViewId { get; set; }

		/// <summary>
		/// The view the button is laid out in.
		/// </summary>
		internal new UIView Layout { get; set; }

		public BBLockButton()
		{
			SetTitle("Unlock", UIControlState.Normal);
		}
	}
}
