namespace Pelvedor.Services
{
	/// <summary>
	/// How an application compares with the installed one.
	/// </summary>
	internal enum CompareResult
	{
		Older,
		Same,
		Newer
	}
}
