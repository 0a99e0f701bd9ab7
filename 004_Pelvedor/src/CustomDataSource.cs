namespace Pelvedor
{
	/// <summary>
	/// A data source whose content the app sets itself; DataContent is that content.
	/// </summary>
	internal class CustomDataSource
	{
		internal object DataContent { get; set; }
	}
}
