/*
 * Concrete extended-entity set that stores the media list in its own field. Tweet filters this
 * list by type for its photos and videos.
 */
namespace Pelvedor
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    [Serializable]
    [DataContract(Name = "extended_entities")]
    [Foundation.Preserve(AllMembers = true)]
    class TweetExtendedEntities : TwitterExtendedEntity
    {
        List<ExtendedMediaEntity> mediaEntityArray;

        [DataMember]
        public override List<ExtendedMediaEntity> media
        {
            get
            {
                return mediaEntityArray;
            }
            set
            {
                mediaEntityArray = value;
            }
        }
    }
}
