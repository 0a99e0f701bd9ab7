using System;

namespace Pelvedor.Widgets.DataList
{
	/// <summary>
	/// How a list shows the rows of one of its item's children: the child's name and the cell type of its rows.
	/// </summary>
	internal class ChildItemTemplate
	{
		public ChildItemTemplate(string childName, Type cellType)
		{
			ChildName = childName;
			CellType = cellType;
		}

		internal string ChildName { get; }

		internal Type CellType { get; }
	}
}
