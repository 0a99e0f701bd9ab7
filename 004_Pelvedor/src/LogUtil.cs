namespace Pelvedor
{
	/// <summary>
	/// The app's debug log.
	/// </summary>
	internal static class LogUtil
	{
		internal static void Log(string message)
		{
			Debug.Log(message);
		}
	}
}
