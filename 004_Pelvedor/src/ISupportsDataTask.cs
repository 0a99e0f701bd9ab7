namespace Pelvedor
{
	/// <summary>
	/// A widget that loads data, and whose parent can see how far the loading is.
	/// </summary>
	internal interface ISupportsDataTask
	{
		WidgetTaskStatus DataTaskStatus { get; }
	}
}
