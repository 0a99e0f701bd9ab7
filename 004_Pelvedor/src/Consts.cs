namespace Pelvedor
{
	/// <summary>
	/// Fixed values of the app's requests.
	/// </summary>
	static class Consts
	{
		/// <summary>
		/// How a screen's requests for app resources are retried: not at all.
		/// </summary>
		internal const int UIActionDefaultRestPolicy = 0;
	}
}
