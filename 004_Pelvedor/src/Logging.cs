namespace Pelvedor
{
	/// <summary>
	/// The app's log of what the user does.
	/// </summary>
	internal static class Logging
	{
		internal static void Info(string message)
		{
			Debug.Message("{0}", message);
		}
	}
}
