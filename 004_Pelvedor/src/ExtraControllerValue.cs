using System;

namespace Pelvedor
{
	/// <summary>
	/// One value of an outside service's configuration.
	/// </summary>
	internal class ExtraControllerValue
	{
		internal string Key { get; set; }

		internal string Value { get; set; }
	}
}
