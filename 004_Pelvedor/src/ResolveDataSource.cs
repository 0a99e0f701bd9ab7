using System.Collections.Generic;

namespace Pelvedor
{
	/// <summary>
	/// Turns the result a data source delivered into the items a widget shows.
	/// </summary>
	internal delegate IList<TObject> ResolveDataSource<TResult, TObject> (TResult result);
}
