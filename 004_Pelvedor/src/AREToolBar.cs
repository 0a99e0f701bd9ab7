using System;
using UIKit;

namespace Pelvedor
{
	/// <summary>
	/// The toolbar of the web view in front; web items attached to its page reload it instead of
	/// opening a page of their own.
	/// </summary>
	internal class AREToolBar
	{
		static AREToolBar current;

		/// <summary>
		/// The scroll view of the web page.
		/// </summary>
		internal UIScrollView Content { get; set; }

		/// <summary>
		/// Raised when the page is to be loaded again.
		/// </summary>
		internal event EventHandler Loading;

		/// <summary>
		/// The toolbar that answers for the web view in front; null when none is shown.
		/// </summary>
		internal static AREToolBar getResponder()
		{
			return current;
		}

		/// <summary>
		/// The toolbar holding the web view's content.
		/// </summary>
		internal static AREToolBar getCWVRef()
		{
			return current;
		}

		internal static void Register(AREToolBar toolBar)
		{
			current = toolBar;
		}

		internal void Load()
		{
			Loading?.Invoke(this, EventArgs.Empty);
		}
	}
}
