using System;
using System.Collections.Generic;

namespace Pelvedor
{
	/// <summary>
	/// Values cached for the running app, by key; Clear empties it when the app restarts.
	/// </summary>
	internal static class CacheRegistry
	{
		static readonly Dictionary<string, object> entries = new Dictionary<string, object> ();

		internal static void Clear ()
		{
			lock (entries) {
				entries.Clear ();
			}
		}
	}
}
