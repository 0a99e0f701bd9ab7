using System;

namespace Pelvedor.Widgets.DataList
{
	/// <summary>
	/// What a refresh of a screen's data does: All reads the rows again and shows them; Async does
	/// it on the main loop's next turn.
	/// </summary>
	[Flags]
	internal enum AMRefreshDataFlags
	{
		All = 1,
		Async = 2
	}
}
