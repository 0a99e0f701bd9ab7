namespace Pelvedor
{
	/// <summary>
	/// The rows a list shows and how it groups them.
	/// </summary>
	internal class ResultCollection
	{
		internal GroupDescription GroupingOptions { get; set; }
	}
}
