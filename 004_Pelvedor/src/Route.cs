using UIKit;

namespace Pelvedor
{
	/// <summary>
	/// A screen's address, the screen kept there (null when none is yet) and the values it is given.
	/// </summary>
	class Route
	{
		internal Route(string url, UIViewController controller, object parameters)
		{
			Url = url;
			Controller = controller;
			Parameters = parameters;
		}

		internal string Url { get; private set; }
		internal UIViewController Controller { get; private set; }
		internal object Parameters { get; private set; }
	}
}
