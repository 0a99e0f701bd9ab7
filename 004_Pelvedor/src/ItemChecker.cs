using System.Collections.Generic;
using System.Linq;

namespace Pelvedor
{
	/// <summary>
	/// Finds a saved screen by the identity of its item.
	/// </summary>
	internal static class ItemChecker
	{
		/// <summary>
		/// What the last successful CheckPath found.
		/// </summary>
		internal static object PreResolvedThings { get; private set; }

		/// <summary>
		/// Whether the saved items hold a screen for the identity; that screen is kept in
		/// PreResolvedThings.
		/// </summary>
		internal static bool CheckPath(object savedItems, string identity, Dictionary<string, object> arguments)
		{
			var states = savedItems as IEnumerable<StateFullItem>;
			if (states == null || identity == null)
				return false;
			var match = states.FirstOrDefault(s => s.Key == identity && s.Values != null);
			if (match == null)
				return false;
			PreResolvedThings = match.Values.Values.OfType<UIKit.UIViewController>().FirstOrDefault();
			return PreResolvedThings != null;
		}
	}
}
