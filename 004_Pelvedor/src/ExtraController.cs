using System;
using System.Collections.Generic;

namespace Pelvedor
{
	/// <summary>
	/// The configuration of an outside service the application uses (e.g. UStream): its values by
	/// key.
	/// </summary>
	internal class ExtraController
	{
		internal string Type { get; set; }

		internal List<ExtraControllerValue> Data { get; } = new List<ExtraControllerValue> ();
	}
}
