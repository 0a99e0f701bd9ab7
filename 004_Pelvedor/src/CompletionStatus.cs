namespace Pelvedor
{
	/// <summary>
	/// How an update or launch step ended.
	/// </summary>
	internal enum CompletionStatus
	{
		Completed,
		AppUpdated,
		Failed,
		Canceled,
		InvalidDrawingNumber
	}
}
