using System;

namespace Pelvedor
{
	/// <summary>
	/// Told when a data source's cache could not be read or written; ex is what went wrong.
	/// </summary>
	internal delegate void DataSourceCacheErrorHandler (object ex);
}
