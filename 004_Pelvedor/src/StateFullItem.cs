using System.Collections.Generic;

namespace Pelvedor
{
	/// <summary>
	/// One saved piece of screen state: its key and the values saved under it.
	/// </summary>
	internal class StateFullItem
	{
		internal string Key { get; set; }

		internal Dictionary<string, object> Values { get; set; }
	}
}
