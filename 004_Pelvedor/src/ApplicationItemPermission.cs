using System;

namespace Pelvedor
{
	/// <summary>
	/// What a user may do with the data of an application item.
	/// </summary>
	internal class ApplicationItemPermission
	{
		internal bool AllowDelete { get; set; }
	}
}
