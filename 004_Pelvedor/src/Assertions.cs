using System;
using UIKit;

using Pelvedor.Services.IOS;

namespace Pelvedor
{
	/// <summary>
	/// Tells the user why a step could not be done: a log-in is needed, or the web service failed.
	/// </summary>
	internal static class Assertions
	{
		internal static void AssertionFailedLogin()
		{
			new UIAlertView(LocalizedStrings.Instance.GetString("ErrorTitle"), LocalizedStrings.Instance.GetString("AssertionFailedLogin"), null, LocalizedStrings.Instance.GetString("Ok"), null).Show();
		}

		internal static void AssertionFailedWebservice(Exception error)
		{
			Log.Warning("Web service failed: " + (error == null ? "no answer" : error.Message.Replace("{", "{{").Replace("}", "}}")));
			new UIAlertView(LocalizedStrings.Instance.GetString("ErrorTitle"), LocalizedStrings.Instance.GetString("AssertionFailedWebservice"), null, LocalizedStrings.Instance.GetString("Ok"), null).Show();
		}
	}
}
