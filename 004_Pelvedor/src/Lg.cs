using System.Collections.Generic;
using System.Linq;
using Valvonix.Lib.Base;

namespace Pelvedor
{
	/// <summary>
	/// The log and the user's settings as the debug screen shows them.
	/// </summary>
	static class Lg
	{
		internal static class List
		{
			/// <summary>
			/// The log of this session as data (entry number: message); null when there is none.
			/// </summary>
			internal static object GetAsJson()
			{
				var entries = System.Log.CurrentLog;
				if (entries == null)
					return null;
				var data = RCData.New;
				var number = 0;
				foreach (var entry in entries)
					data["[" + ++number + "]"] = entry.Message;
				return data;
			}
		}

		internal static class UserSettings
		{
			internal enum Service
			{
				user
			}

			/// <summary>
			/// The settings of the service kept on the device, by name.
			/// </summary>
			internal static object GetEntry(Service service)
			{
				return Valvonix.Lib.Base.UserSettings.User == null ? new Dictionary<string, string>() : new Dictionary<string, string> { { "name", Valvonix.Lib.Base.UserSettings.User.Name } };
			}
		}
	}
}
