using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Foundation;
using System.Diagnostics;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Pelvedor.DataModel
{
    [Serializable]
    [DebuggerDisplay("[Images: {Count}]")]
	[Preserve(AllMembers = true)]
	class ImageList : List<ImageListItem>
	{
		/// <summary>
		/// Returns image ids for the given content id in the current application only, sorted by
		/// Order; entries with an empty image id are skipped.
		/// </summary>
		internal IEnumerable<string> this [string image]
		{
			get
			{
				var query = 
					from ImageListItem img in this
					where ((ApplicationInfo.Current != null && img.AppId == ApplicationInfo.Current.Id) && (img.ContentId == image)) && (img.ImageItemId != Guid.Empty)
					orderby img.Order
					select img.ImageItemId.ToString();
				// The query is deferred, so the current application id is read each time the
				// result is enumerated.
				return query;
			}
		}
		public ImageList()
		{
		}
		public ImageList(IEnumerable<ImageListItem> items)
		{
            foreach (var item in items)
            {
                Add(item);
            }
		}
	}

    [Serializable]
    [DebuggerDisplay("[{Id}]")]
	[Preserve(AllMembers = true)]
	class ImageListItem : AMObject
	{
        int order;

        /// <summary>
        /// The application, the content item and the image this entry links.
        /// </summary>
        internal Guid AppId { get; set; }

        internal string ContentId { get; set; }

        internal Guid ImageItemId { get; set; }

        internal Guid ImageIdKey
        {
            set
            {
                // Only Guids that compare greater than Guid.Empty are taken; an empty Guid leaves
                // ContentId unchanged.
                if (value.CompareTo(Guid.Empty) > 0) ContentId = value.ToString();
            }
        }

        internal Guid OtherImageId
        {			set
			{
				// An empty Guid leaves ImageItemId unchanged, and the indexer skips items whose id
				// stays empty.
				if (value.CompareTo(Guid.Empty) > 0) ImageItemId = value;
			}
		}
        
        internal int Order
        {
            get
            {
                return order;
            }
            set
            {
                order = value;
            }
        }
	}
}
