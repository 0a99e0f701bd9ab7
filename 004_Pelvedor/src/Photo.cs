/*
 * Holds a photo's image address, thumbnail address, caption and internal id as write-only values.
 * Three constructors offer an empty photo, one built from addresses with optional thumbnail and
 * caption, or one built from a content item.
 */
using Foundation;

namespace Pelvedor
{
	[Preserve(AllMembers=true)]
	[System.Diagnostics.DebuggerDisplay("InternalGuid: {InternalGuid}")]
	class Photo : IPhoto
	{
		string imageUrl;
		string thumbUrl;
		string caption;
		string internalGuid;

		public string ImageUrl		{ set { imageUrl = value; }	}
		public string ThumbUrl		{ set { thumbUrl = value; }	}
		public string Caption		{ set { caption = value; }	}
		public string InternalGuid	{ set { internalGuid = value; } }

		public Photo()
		{
		}

		public Photo(string imageUrl, string thumbnailUrl = "", string caption = "")
		{
		}
		
		public Photo(CMSListContent item)
		{
		}
	}
}
