/*
 * Supplies platform details through ISystemInfoProvider. The constructor reads the vendor device
 * identifier and works out the data and cache folders once. Settings are written to the standard
 * user defaults, and screen resolution is reported in pixels.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;

using Foundation;
using UIKit;

namespace Pelvedor
{
	[Preserve(AllMembers = true)]
	internal class SystemInfoProvider : ISystemInfoProvider
	{
		private string deviceId;

		[MethodImpl (MethodImplOptions.NoInlining)]
		public SystemInfoProvider ()
		{
			var vendorId = UIDevice.CurrentDevice.IdentifierForVendor;
			// An empty string when the device gives no vendor identifier.
			DeviceID = vendorId != null ? vendorId.AsString () : "";
			DataFolder = System.Environment.GetFolderPath (System.Environment.SpecialFolder.Personal);
			// The cache folder is Library/Caches, one level above the Personal folder.
			CacheFolder = Path.Combine (DataFolder, "..", "Library", "Caches");
		}

		public string DeviceID
		{
			get { return deviceId; }
			[MethodImpl (MethodImplOptions.NoInlining)]
			private set { deviceId = value; }
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		public void Startup ()
		{
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		public void SaveSetting (string name, string value)
		{
			var defaults = NSUserDefaults.StandardUserDefaults;
			// A null value removes the key instead of storing it.
			if (value == null)
				defaults.RemoveObject (name);
			else
				defaults.SetString (value, name);
			defaults.Synchronize ();
		}

		public string CacheFolder { [MethodImpl (MethodImplOptions.NoInlining)] get; }

		public string DataFolder { [MethodImpl (MethodImplOptions.NoInlining)] get; }

		[MethodImpl (MethodImplOptions.NoInlining)]
		public void ScreenResolution (out int width, out int height)
		{
			var bounds = UIScreen.MainScreen.Bounds;
			var scale = UIScreen.MainScreen.Scale;
			// Points times scale: 320 by 568 at scale 2 gives 640 by 1136.
			width = (int)(bounds.Width * scale);
			height = (int)(bounds.Height * scale);
		}
	}
}
