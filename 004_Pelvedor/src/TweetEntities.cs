/*
 * Entity set of a plain tweet. It overrides the four TwitterEntity list properties so each data
 * member is stored in a field of this class rather than the base's. Only urls and media can be
 * read back, and Tweet uses them for its link and media counts.
 */
namespace Pelvedor
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;
    using Foundation;

    [Serializable]
    [DataContract(Name = "entities")]
    [Preserve(AllMembers = true)]
    class TweetEntities : TwitterEntity
    {
        List<UrlsEntity> urlsEntityArray;
        List<HashTagMention> hashTagsArray;
        List<MediaEntity> mediaEntityArray;
        List<UserMention> mentionsArray;

        /// <summary>
        /// A DataMember without a Name takes the property name, so each key here matches its
        /// property.
        /// </summary>
        [DataMember]
        public override List<UrlsEntity> urls
        {
            get { return urlsEntityArray; }
            set
            {
                urlsEntityArray = value;
            }
        }

        [DataMember]
        public override List<HashTagMention> hashtags
        {
            set
            {
                hashTagsArray = value;
            }
        }

        [DataMember]
        public override List<MediaEntity> media
        {
            get { return mediaEntityArray; }
            set
            {
                mediaEntityArray = value;
            }
        }

        [DataMember]
        public override List<UserMention> user_mentions
        {
            set
            {
                mentionsArray = value;
            }
        }

    }
}
