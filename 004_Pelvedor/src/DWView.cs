using UIKit;

namespace Pelvedor
{
	/// <summary>
	/// Finds a screen's views by the names their layout gives them.
	/// </summary>
	static class DWView
	{
		/// <summary>
		/// The view of that name anywhere in the controller's view tree; null when there is none.
		/// </summary>
		internal static UIView FromRecursiveName(string name, UIViewController controller)
		{
			return Find(controller.View, name);
		}

		static UIView Find(UIView view, string name)
		{
			if (view.AccessibilityIdentifier == name)
				return view;
			foreach (var subview in view.Subviews) {
				var found = Find(subview, name);
				if (found != null)
					return found;
			}
			return null;
		}
	}
}
