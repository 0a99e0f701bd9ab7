using System.Collections.Generic;

namespace System
{
	/// <summary>
	/// Keeps the latest log entry for each message, so a repeated message is held once.
	/// </summary>
	internal class Guardian
	{
		internal static readonly Guardian Current = new Guardian();

		readonly Dictionary<string, Log.LogItem> items = new Dictionary<string, Log.LogItem>();

		internal Log.LogItem this[string message]
		{
			get
			{
				lock (items)
				{
					Log.LogItem item;
					return items.TryGetValue(message, out item) ? item : null;
				}
			}
			set
			{
				lock (items)
				{
					items[message] = value;
				}
			}
		}
	}
}
