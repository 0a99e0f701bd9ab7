namespace Pelvedor
{
	/// <summary>
	/// How a data source loads: ForceLoad fetches from the network even when it holds the data.
	/// </summary>
	internal enum LoadOptions
	{
		None,
		ForceLoad
	}
}
