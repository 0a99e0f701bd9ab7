using System;

namespace Pelvedor
{
	/// <summary>
	/// Follows which item was opened last and which menu row led to which screen.
	/// </summary>
	internal class Router
	{
		internal static readonly Router Default = new Router();

		internal ApplicationItem LastItem { get; private set; }

		internal nint LastRow { get; private set; } = -1;

		internal string LastScreen { get; private set; }

		internal void UpdateLastItem(ApplicationItem item)
		{
			LastItem = item;
		}

		/// <summary>
		/// Records the screen opened from the given menu row.
		/// </summary>
		internal void ScreenTracking(ApplicationMain app, nint row, string screen)
		{
			LastRow = row;
			LastScreen = screen;
			Debug.TraceFormat("Menu row {0} opened {1}", row, screen);
		}
	}
}
