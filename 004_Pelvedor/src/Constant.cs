using System.Collections.Generic;

namespace Pelvedor
{
	/// <summary>
	/// What the running app keeps for the services it signs in to: their values by name, and
	/// the settings kept on the device.
	/// </summary>
	internal static class Constant
	{
		internal static readonly Dictionary<string, string> Services = new Dictionary<string, string>();

		internal static readonly DWSettings DWSettings = new DWSettings();
	}
}
