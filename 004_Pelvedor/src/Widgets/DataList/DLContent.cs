using System;

namespace Pelvedor.Widgets.DataList
{
	/// <summary>
	/// One cell of a data list row: a copy of a content template, the data it shows and where that
	/// data sits in its item.
	/// </summary>
	internal class DLContent
	{
		/// <summary>
		/// The ordering of the cell.
		/// </summary>
		internal int ITF { get; set; }

		internal CMSContent Content { get; set; }

		internal DLDataContainer DataContainer { get; set; }

		internal object Data { get; set; }

		internal ContentType Type { get; set; }

		/// <summary>
		/// The position of Data among the contents of its item.
		/// </summary>
		internal int Index { get; set; }
	}
}
