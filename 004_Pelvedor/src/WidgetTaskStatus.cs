namespace Pelvedor
{
	/// <summary>
	/// Where a widget's data task stands, from not started to completed or failed.
	/// </summary>
	internal enum WidgetTaskStatus
	{
		Unknown,
		Initialized,
		Started,
		InProgress,
		Completed,
		Failed
	}
}
