namespace Pelvedor
{
	/// <summary>
	/// Fixed values of the runtime: the client codes of the platforms and the time-outs.
	/// </summary>
	internal static class AM_variables
	{
		/// <summary>
		/// The client code of an iPhone or iPad.
		/// </summary>
		internal const string IOS_CODE = "1";

		/// <summary>
		/// The client code of an Android tablet.
		/// </summary>
		internal const string ANDROID_TABLET_CODE = "3";

		/// <summary>
		/// How many minutes the download of an update may take.
		/// </summary>
		internal const int timeOutBootLoader = 5;
	}
}
