using System.Collections.Generic;

namespace Pelvedor
{
	/// <summary>
	/// Items kept by name.
	/// </summary>
	internal class ItemsCache
	{
		internal Dictionary<string, object> Items { get; } = new Dictionary<string, object>();
	}
}
