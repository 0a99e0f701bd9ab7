using System.Collections.Generic;

namespace Pelvedor.DataModel
{
	/// <summary>
	/// Data kept for the app's run once it is first read: the settings of the social feeds.
	/// </summary>
	internal static class CachedData
	{
		/// <summary>
		/// The feed settings, set from the first page that brings items.
		/// </summary>
		internal static CMSList CMS { get; set; }

		internal static bool IsEmpty<T>(IList<T> list)
		{
			return list == null || list.Count == 0;
		}
	}
}
