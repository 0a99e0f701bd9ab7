using System.Collections.Generic;

namespace Pelvedor
{
	/// <summary>
	/// The content of a CMS detail item: its content items, and the item of the collection it
	/// belongs to when it is a detail of a collection.
	/// </summary>
	internal class CMSDetailContent
	{
		internal List<CMSListContent> ContentItems { get; } = new List<CMSListContent>();

		/// <summary>
		/// The name of the collection's master item; null for a detail of its own.
		/// </summary>
		internal string CollectionMasterId { get; set; }

		internal bool IsCollectionDetail()
		{
			return !string.IsNullOrEmpty(CollectionMasterId);
		}
	}
}
