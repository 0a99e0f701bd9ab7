using System;

namespace Pelvedor
{
	/// <summary>
	/// Content of an item that names the data a data list shows.
	/// </summary>
	internal class DataListDataSource
	{
		internal CMSListContent Source { get; set; }
	}
}
