using System;

namespace Pelvedor
{
	/// <summary>
	/// The location (shop) the device serves.
	/// </summary>
	internal class ApplicationLocation
	{
		internal Guid LocationId { get; set; }

		internal string Name { get; set; }
	}
}
