using Pelvedor.Widgets.Lookup;

namespace Pelvedor
{
	/// <summary>
	/// A data source looked up by a lookup: the result picked and its theme values (e.g.
	/// "LookupUrl").
	/// </summary>
	internal class JAMSDataSource
	{
		internal LookupResult lookupResult;

		internal Style Theme { get; } = new Style (0, null);
	}
}
