/*
 * Data contracts for Vimeo video results. VimeoRootObject holds one page of VimeoObject items with
 * the total, page and per-page counts and paging data. Each VimeoObject carries the video's
 * fields, pictures, stats, thumbnails and files. No DataMember sets a Name, so each member is read
 * and written under its own name, such as created_time.
 */
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Serialization;
using Foundation;

namespace Pelvedor
{
    /// <summary>
    /// Preserve(AllMembers = true) keeps every member from being linked away, even where no code
    /// names it.
    /// </summary>
    [DataContract(), Preserve(AllMembers = true), ObfuscationAttribute(Exclude = true)]
    public class VimeoObject
    {
        [DataMember()]
        public string uri { get; set; }

        [DataMember()]
        public string name { get; set; }

        [DataMember()]
        public string description { get; set; }

        [DataMember()]
        public string link { get; set; }

        [DataMember()]
        public int duration { get; set; }

        [DataMember()]
        public int width { get; set; }

        [DataMember()]
        public int height { get; set; }

        [DataMember()]
        public string created_time { get; set; }

        [DataMember()]
        public string modified_time { get; set; }

        [DataMember()]
        public VimeoPictures pictures { get; set; }

        [DataMember()]
        public VimeoStats stats { get; set; }

        /// <summary>
        /// The video's preview images, one per width.
        /// </summary>
        [DataMember()]
        public List<VimeoThumbnail> Thumbnails { get; set; } = new List<VimeoThumbnail>();

        /// <summary>
        /// The video's files, one per quality.
        /// </summary>
        [DataMember()]
        public List<VimeoFile> Files { get; set; } = new List<VimeoFile>();

        /// <summary>
        /// Flat play and like counts, held beside the nested stats object.
        /// </summary>
        [DataMember()]
        public int StatsNumPlays { get; set; }

        [DataMember()]
        public int StatsNumLikes { get; set; }

        /// <summary>
        /// The video's address as the backend's video calls give it.
        /// </summary>
        [DataMember()]
        public string Url { get; set; }
    }

    [DataContract(), Preserve(AllMembers = true), ObfuscationAttribute(Exclude = true)]
    public class VimeoRootObject
    {
        [DataMember()]
        public int total { get; set; }

        [DataMember()]
        public int page { get; set; }

        [DataMember()]
        public int per_page { get; set; }

        [DataMember()]
        public VimeoPaging paging { get; set; }

        /// <summary>
        /// This list is null until it is set, unlike VimeoObject's Thumbnails and Files, which
        /// start empty.
        /// </summary>
        [DataMember()]
        public List<VimeoObject> data { get; set; }
    }
}
