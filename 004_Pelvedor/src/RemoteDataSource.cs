namespace Pelvedor
{
	/// <summary>
	/// A data source read from a remote address: its description (MCD) and the address (Url).
	/// </summary>
	internal class RemoteDataSource
	{
		internal MCD MCD { get; set; }

		internal string Url { get; set; }
	}
}
