using System.Collections.Generic;

namespace Pelvedor
{
	/// <summary>
	/// The screens open in the app that show cached items; a screen adds itself when it opens and
	/// removes itself when it closes.
	/// </summary>
	internal static class Activities
	{
		static readonly List<IViewContainer> open = new List<IViewContainer>();

		internal static IEnumerable<IViewContainer> Values
		{
			get { lock (open) return open.ToArray(); }
		}

		internal static void Add(IViewContainer container)
		{
			lock (open)
				if (!open.Contains(container))
					open.Add(container);
		}

		internal static void Remove(IViewContainer container)
		{
			lock (open)
				open.Remove(container);
		}
	}
}
