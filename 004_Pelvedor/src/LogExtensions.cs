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

		/// <summary>
		/// Logs an exception that was caught and handled.
		/// </summary>
		internal static void Log(this System.Exception exception)
		{
			Debug.TraceFormat("[Exception] {0}", exception);
		}

		/// <summary>
		/// Logs an exception that the object caught and handled, with the object's type.
		/// </summary>
		internal static void Trace(this object source, System.Exception exception)
		{
			Debug.TraceFormat("[{0}] {1}", source.GetType().Name, exception);
		}
	}
}
