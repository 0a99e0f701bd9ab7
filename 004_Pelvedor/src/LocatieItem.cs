/*
 * Wraps a content item as a location entry that reads its type name from the item's keyed values
 * and keeps a separately supplied type item.
 */
using Foundation;
using UIKit;

namespace Pelvedor
{
	[Preserve(AllMembers=true)]
	class LocatieItem : CMSListContent
	{
		CMSListContent type;

		public LocatieItem(CMSListContent item) : base(item)
		{
		}

		/// <summary>
		/// Null when the key is absent.
		/// </summary>
		public string LocatieTypeNaam { get { return this["LocatieTypeNaam"] as string; } }
		public CMSListContent LocatieType { get { return type; }  }

        /// <summary>
        /// LocatieType is null until this is called; a later call replaces the earlier type.
        /// </summary>
        public void InitializeType(CMSListContent type)
        {			
			this.type =  type; 
		} 
	}
}
