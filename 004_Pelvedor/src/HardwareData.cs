using System;
using UIKit;

namespace Pelvedor
{
	/// <summary>
	/// What the device tells about itself, read once and kept until ClearInstance.
	/// </summary>
	internal class HardwareData
	{
		static HardwareData instance;

		internal static HardwareData Instance {
			get {
				lock (Hardware.HardwareData) {
					if (instance == null)
						instance = new HardwareData (UIDevice.CurrentDevice);
					return instance;
				}
			}
		}

		/// <summary>
		/// Drops the device data, so the next use reads it again.
		/// </summary>
		internal static void ClearInstance ()
		{
			lock (Hardware.HardwareData) {
				instance = null;
			}
		}

		HardwareData (UIDevice device)
		{
			Model = device.Model;
			SystemVersion = device.SystemVersion;
			IsPad = device.UserInterfaceIdiom == UIUserInterfaceIdiom.Pad;
		}

		internal string Model { get; }

		internal string SystemVersion { get; }

		internal bool IsPad { get; }
	}
}
