using System.Collections.Generic;

namespace Pelvedor
{
	/// <summary>
	/// The page of a content list loaded last.
	/// </summary>
	internal class DWListBlock<T>
	{
		internal List<T> Items { get; } = new List<T> ();
	}
}
