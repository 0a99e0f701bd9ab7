namespace Pelvedor
{
	/// <summary>
	/// The data source of an item's Usher items; DataContent is the content they show.
	/// </summary>
	internal class UsherDataSource
	{
		internal object DataContent { get; set; }
	}
}
