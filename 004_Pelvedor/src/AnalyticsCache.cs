using System.Collections.Generic;

namespace Pelvedor
{
	/// <summary>
	/// The state of the analytics providers, kept by their project key while the app runs.
	/// </summary>
	static class AnalyticsCache
	{
		static readonly Dictionary<string, object> states = new Dictionary<string, object>();

		internal static void Put(string key, object state)
		{
			lock (states)
				states[key] = state;
		}
	}
}
