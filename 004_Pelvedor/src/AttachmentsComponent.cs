using System.Collections.Generic;
using System.Linq;

namespace Pelvedor
{
	/// <summary>
	/// The attachments part of an event's screen: the rows of the item's data.
	/// </summary>
	internal class AttachmentsComponent : UIComponent
	{
		public List<CMSListContent> attachments = new List<CMSListContent>();

		ApplicationItemData data;

		public ApplicationItemData Data
		{
			get { return data; }
			set
			{
				data = value;
				attachments = value != null ? value.collection.Select(a => a.GetDataSourceObject()).OfType<CMSListContent>().ToList() : new List<CMSListContent>();
			}
		}
	}
}
