using System;
using System.Collections.Generic;

namespace Pelvedor
{
	/// <summary>
	/// Where a list's content comes from when it is referenced: the contents of a page (by its id
	/// and a state) and the rows each of them holds.
	/// </summary>
	internal class ReferenceCMSListContent<TContent, T>
	{
		internal Func<Guid, object, TContent[]> ResolveGetDataSource { get; set; }

		internal Func<TContent, IEnumerable<T>> ReferenceContentGetter { get; set; }
	}
}
