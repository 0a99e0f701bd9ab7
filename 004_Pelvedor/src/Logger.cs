namespace Pelvedor
{
	/// <summary>
	/// Logs a text under its kind.
	/// </summary>
	internal static class Logger
	{
		internal static void LogString(string kind, string text)
		{
			Debug.TraceFormat("[{0}] {1}", kind, text);
		}
	}
}
