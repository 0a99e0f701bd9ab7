namespace Pelvedor
{
	/// <summary>
	/// The kinds of data object the app keeps.
	/// </summary>
	internal enum DataType
	{
		Tweet
	}
}
