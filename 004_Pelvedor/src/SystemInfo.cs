/*
 * Collects app and device facts in static state and routes setting storage and startup through a
 * provider object. Initialize must run first: it reads the assembly version and name and the
 * current UIKit device's name, system, version and model. It also reads the vendor id and the
 * screen size from the provider. It creates the provider that SaveSetting, ClearSetting and
 * Startup call, so before it those calls have no provider to use. NullSystemInfoProvider is a
 * provider that stores nothing and reports a fixed 320 by 480 screen.
 */
using System;
using System.Net.NetworkInformation;
using System.Reflection;

namespace Pelvedor
{
	/// <summary>
	/// Utility class supplying a platform independent way to acces
	/// platform specific information.
	/// </summary>
	static class SystemInfo
	{
		#region App Properties

		internal static string AppName { get; private set; }
		static string appTitle;
		internal static string AppTitle { set { appTitle = value; } }

		internal static Version AppVersion { get; private set; }
		internal static string AppFolder { get; private set; }
		internal static string DataFolder { get; private set; }
		internal static string CacheFolder { get; private set; }

		#endregion
		#region Platform Properties

		static string platform;
		internal static string Platform { set { platform = value; } }
		static string platformFullName;
		internal static string PlatformName { set { platformFullName = value; } }

		static string platformVersion;
		internal static string PlatformVersion { set { platformVersion = value; } }

		internal static string DeviceID { get; private set; }
		internal static string BuildConfiguration { get; private set; }

		static string deviceName;
		internal static string DeviceName { set { deviceName = value; } }

		static string osPlatform;
		internal static string PlatformOS { set { osPlatform = value; } }
		static string language;
		internal static string Language { set { language = value; } }
		static string country;
		internal static string Country { set { country = value; } }
		static string localIP;
		internal static string LocalIP { set { localIP = value; } }

		static string displayName;
		internal static string DeviceDisplayName { set { displayName = value; } }

		static string model;
		internal static string Model { set { model = value; } }

		static bool? _usesMetricSystem;
		internal static bool UsesMetricSystem { set { _usesMetricSystem = value; } }
		
		static int _screenWidth;
		static int _screenHeight;
		internal static int ScreenWidth { get { return _screenWidth; } }
		internal static int ScreenHeight { get { return _screenHeight; } }

		#endregion
		#region Network Constants

		static readonly char[] hex;
		static readonly byte[] LOCALSITE;
		static readonly byte[] LOCALHOST;
		static readonly byte[] LOCALNET;

		#endregion
		#region Initialization

		static ISystemInfoProvider isip;

		internal static void Initialize(Assembly exe)
		{
			AppVersion = exe.GetName().Version;
			
			isip = new SystemInfoProvider();

			var device = UIKit.UIDevice.CurrentDevice;
			
			// A title set beforehand wins. Otherwise an AppName from an earlier Initialize is
			// kept, and only when both are missing is the assembly name used.
			AppName = string.IsNullOrWhiteSpace(appTitle) ? AppName ?? exe.GetName().Name : appTitle;
			DeviceName = device.Name;
			PlatformName = device.SystemName;
			PlatformVersion = device.SystemVersion;
			Model = device.Model;
			// Drops the last two characters of the model, so a model "abcdef" gives "abcd". A
			// model shorter than two characters makes Substring throw.
			Platform = model.Substring(0, model.Length - 2);
			
			DeviceID = device.IdentifierForVendor.AsString();	// iOS6+ only
			
			// The provider writes straight into the backing fields that ScreenWidth and
			// ScreenHeight read.
			isip.ScreenResolution(out _screenWidth, out _screenHeight);
		}
		
		#endregion
		#region Settings

		/// <summary>
		/// Clears the stored settings. Good for testing cleanSave scenarios.
		/// </summary>
		internal static void ClearSetting(params string[] keys)
		{
			// Clears each key by saving null under it; with no keys nothing happens.
			foreach (string key in keys)
				SaveSetting(key, null);
		}

		/// <summary>
		/// The Guid, int and bool overloads store the value's ToString text, so every setting is
		/// persisted as a string; a bool becomes "True" or "False".
		/// </summary>
		internal static void SaveSetting(string name, System.Guid value)
		{
			isip.SaveSetting(name, value.ToString());
		}

		internal static void SaveSetting(string name, string value)
		{
			isip.SaveSetting(name, value);
		}

		internal static void SaveSetting(string name, int value)
		{
			isip.SaveSetting(name, value.ToString());
		}

		internal static void SaveSetting(string name, bool value)
		{
			isip.SaveSetting(name, value.ToString());
		}

		#endregion
		#region Startup/Shutdown

		internal static void Startup()
		{
			isip.Startup();
		}

		internal static void Shutdown()
		{
			// Always throws NotSupportedException.
			throw new NotSupportedException();
		}
		#endregion
	}


	#region NullSystemInfoProvider

	/// <summary>
	/// Stores nothing, has no cache or data folder and reports a fixed 320 by 480 screen; reading
	/// DeviceID throws NotSupportedException.
	/// </summary>
	class NullSystemInfoProvider : ISystemInfoProvider
	{
		public NullSystemInfoProvider()
		{
		}
		
		public void Startup()
		{
		}


		public void SaveSetting(string name, string value)
		{
		}

		public string DeviceID
		{
			get { throw new NotSupportedException(); }
		}
		
		public string CacheFolder
		{
			get { return null; }
		}
		
		public string DataFolder
		{
			get { return null; }
		}
		
		public void ScreenResolution(out int width, out int height)
		{
			width = 320;
			height = 480;
		}
	}

	#endregion
}
