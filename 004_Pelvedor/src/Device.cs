using System;
using UIKit;

namespace Pelvedor
{
	/// <summary>
	/// The device the app runs on: its screen and the root screen's paged menu.
	/// </summary>
	internal class Device
	{
		public static Device Instance { get; } = new Device();

		public static nfloat DEVICE_WIDTH
		{
			get { return UIScreen.MainScreen.Bounds.Width; }
		}

		public static nfloat SCREEN_WIDTH
		{
			get { return UIScreen.MainScreen.Bounds.Width; }
		}

		/// <summary>
		/// The root screen's paged menu (its page control).
		/// </summary>
		public RootPages RootVc { get; } = new RootPages();

		/// <summary>
		/// Whether the device can call a number.
		/// </summary>
		public static bool PhoneIsSupported()
		{
			return UIApplication.SharedApplication.CanOpenUrl(new Foundation.NSUrl("tel:"));
		}
	}
}
