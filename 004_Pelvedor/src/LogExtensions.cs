namespace Pelvedor
{
	/// <summary>
	/// Logs an object's values (an anonymous object names them) with a category and a message.
	/// </summary>
	internal static class LogExtensions
	{
		internal static void Log(this object values, string category, string message)
		{
			Debug.TraceFormat("[{0}] {1} {2}", category, message, values);
		}
	}
}
