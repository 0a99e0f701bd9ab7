using System;

namespace Pelvedor
{
	/// <summary>
	/// The device hardware the app runs on. Code that reads or replaces the HardwareData instance
	/// (the clock thread, AppData.ClearInstance) holds the lock HardwareData.
	/// </summary>
	internal static class Hardware
	{
		internal static readonly object HardwareData = new object ();
	}
}
