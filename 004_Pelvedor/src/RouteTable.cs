using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using UIKit;

namespace Pelvedor
{
	/// <summary>
	/// The addresses ("/APPLICATION/ITEM") of the screens pushed on a navigation, each with the
	/// values it was given.
	/// </summary>
	class RouteTable
	{
		static readonly ConditionalWeakTable<UINavigationController, RouteTable> tables = new ConditionalWeakTable<UINavigationController, RouteTable>();

		readonly List<Route> routes = new List<Route>();

		/// <summary>
		/// The table of the navigation; made on first use.
		/// </summary>
		internal static RouteTable For(UINavigationController navigation)
		{
			return tables.GetValue(navigation, n => new RouteTable());
		}

		/// <summary>
		/// Keeps the screen at its address, in place of the one kept there before.
		/// </summary>
		internal void Add(string url, UIViewController controller, object parameters)
		{
			if (string.IsNullOrEmpty(url))
				return;
			routes.RemoveAll(r => r.Url == url);
			routes.Add(new Route(url, controller, parameters));
		}

		/// <summary>
		/// The route of the address with the values given: the screen kept there, if any. An address
		/// that is no absolute path ("/...") has no route: null.
		/// </summary>
		internal Route Resolve(string url, object parameters)
		{
			if (string.IsNullOrEmpty(url) || !url.StartsWith("/", System.StringComparison.Ordinal))
				return null;
			var known = routes.FirstOrDefault(r => r.Url == url);
			return new Route(url, known != null ? known.Controller : null, parameters);
		}
	}
}
