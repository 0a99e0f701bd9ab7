/*
 * Reads the app's bundle values and device details once, in the static constructor, and keeps them
 * as read-only properties. It also builds Summary, an HTML-broken text of these values that
 * MailLog attaches to log mails.
 */
using System.Runtime.CompilerServices;
using Foundation;
using CoreGraphics;
using UIKit;

namespace Pelvedor
{
	internal static class SystemInformation
	{
		static string deviceName;

		const string SUMMARIZE = "Additional information about the app for this problem:<br/><br/>App:\t{0} {1}<br/>{6}<br/>Bundle: {5}<br/>Device:\t{2}<br/>OS:\t\t{3}<br/>Locale:\t{4}";
	
		[MethodImpl(MethodImplOptions.NoInlining)]
		static SystemInformation ()
		{
			AppVersion = NSBundle.MainBundle.InfoDictionary["CFBundleShortVersionString"] as NSString;
			AppSimulator_DesignerName = NSBundle.MainBundle.InfoDictionary["CFBundleName"] as NSString;
			// Falls back to CFBundleName when the bundle has no display name.
			AppName = (string)(NSBundle.MainBundle.InfoDictionary["CFBundleDisplayName"] as NSString) ?? AppSimulator_DesignerName;
			DeviceName = DeviceHardware.DeviceVersion ?? UIDevice.CurrentDevice.Model;
			IOSVersion = UIDevice.CurrentDevice.SystemVersion;
			// 7 for system version 7.0 or later, else 6.
			IOSVersionMajor = UIDevice.CurrentDevice.CheckSystemVersion (7, 0) ? 7 : 6;
			// The placeholders are not in order: {5} is the bundle identifier and {6}, the bundle
			// name, sits on its own line after App.
			Summary = string.Format (SUMMARIZE, AppName, AppVersion, DeviceName, IOSVersion, NSLocale.CurrentLocale.Identifier, NSBundle.MainBundle.BundleIdentifier, AppSimulator_DesignerName);
		}

		internal static string AppVersion { [MethodImpl (MethodImplOptions.NoInlining)] get; }

		internal static string AppSimulator_DesignerName { [MethodImpl (MethodImplOptions.NoInlining)] get; }

		internal static string AppName { [MethodImpl (MethodImplOptions.NoInlining)] get; }


		internal static string DeviceName { [MethodImpl (MethodImplOptions.NoInlining)] get; }

		internal static string IOSVersion { [MethodImpl (MethodImplOptions.NoInlining)] get; }

		internal static int IOSVersionMajor { [MethodImpl (MethodImplOptions.NoInlining)] get; }


		internal static string Summary { [MethodImpl (MethodImplOptions.NoInlining)] get; }

	}
}
