using System;

namespace Pelvedor
{
	/// <summary>
	/// The ids of the sources an item's rows come from.
	/// </summary>
	static class ResourceContext
	{
		/// <summary>
		/// The id of the source of the name for the item; -1 for a name that is no source.
		/// </summary>
		internal static int GetResourceId(string source, Guid resourceId)
		{
			foreach (var pair in new[] { CMSResourceIdentifiers.CmsAppItemSourcePair, CMSResourceIdentifiers.FacebookAppItemSourcePair, CMSResourceIdentifiers.LastFMAppItemSourcePair })
				if ((string)pair == source)
					return pair;
			return -1;
		}
	}
}
