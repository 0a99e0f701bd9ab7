/*
 * Abstract base holding one readable and writable list of extended media, which Tweet exposes
 * through ITweet and extended_entities.
 */
namespace Pelvedor
{
    using System;
    using System.Collections.Generic;

    [Serializable]
    [Foundation.Preserve(AllMembers = true)]
    abstract class TwitterExtendedEntity
    {
        List<ExtendedMediaEntity> mediaEntityArray;

        public virtual List<ExtendedMediaEntity> media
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
