using System.Collections.Generic;
using Foundation;

namespace Pelvedor.Widgets.DataList
{
	/// <summary>
	/// The rows (index paths) of a list that are marked; none at first.
	/// </summary>
	internal class DLIndexPathsContainer
	{
		internal List<NSIndexPath> IndexPaths { get; } = new List<NSIndexPath>();
	}
}
