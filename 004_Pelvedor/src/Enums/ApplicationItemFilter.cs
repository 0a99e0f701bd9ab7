using System;

namespace Pelvedor.Enums
{
	/// <summary>
	/// What the items of the application are matched on, with the values of the filter object.
	/// </summary>
	[Flags]
	internal enum ApplicationItemFilter
	{
		None = 0,
		ProjectIdentifier = 1,
		ApplicationId = 2,
		WidgetType = 4,
	}
}
