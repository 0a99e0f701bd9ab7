namespace Pelvedor
{
	/// <summary>
	/// What an item keeps of its screen between openings: its data source and the last result.
	/// </summary>
	internal class StorageObject
	{
		internal object DataSource { get; set; }

		internal object Result { get; set; }
	}
}
