using System;

namespace Pelvedor
{
	/// <summary>
	/// A data source that loads its data in pages and can fetch the next one.
	/// </summary>
	internal interface ICanLoadMoreData
	{
		bool HasMoreData { get; }

		event EventHandler HasMoreDataChanged;

		void LoadMoreData();
	}
}
