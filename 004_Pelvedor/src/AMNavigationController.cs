using UIKit;

namespace Pelvedor
{
	/// <summary>
	/// The navigation of a page's tab.
	/// </summary>
	internal class AMNavigationController : UINavigationController
	{
		public AMNavigationController()
		{
		}

		public AMNavigationController(UIViewController root) : base(root)
		{
		}

		/// <summary>
		/// A new screen of the type, set up by the action, is pushed.
		/// </summary>
		internal T PushController<T>(System.Action<T> setup) where T : UIViewController, new()
		{
			var controller = new T();
			if (setup != null)
				setup(controller);
			PushViewController(controller, true);
			return controller;
		}
	}
}
