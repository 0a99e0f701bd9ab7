// Stand-in of the Firebase SDK: analytics. It sends nothing.
using Foundation;

namespace FirebaseAnalytics
{
	public static class Analytics
	{
		public static void LogEvent(NSString name, NSDictionary parameters)
		{
		}
	}
}
