/*
 * Abstract base for the entity sets. Every list property is virtual and backed by a private field
 * here, and subclasses override the ones they take from the data contract. Only urls and media
 * have getters, so the other lists can be written but not read through this type.
 */
namespace Pelvedor
{
	using System;
	using System.Collections.Generic;
	using Foundation;

	[Serializable]
	[Preserve(AllMembers = true)]
	abstract class TwitterEntity
	{
		List<UserEntity> userEntityArray;
		List<UrlsEntity> urlsEntityArray;
		List<Description> descriotionArray;
		List<HashTagMention> hashTagArray;
		List<MediaEntity> mediaArray;
		List<UserMention> mentionArray;

		public virtual List<UserEntity> user_urls {
			set {
				userEntityArray = value;
			}
		}

		public virtual List<UrlsEntity> urls {
			get { return urlsEntityArray; }
			set {
				urlsEntityArray = value;
			}
		}

		public virtual List<Description> descriptions {
			set {
				descriotionArray = value;
			}
		}

		public virtual List<HashTagMention> hashtags {
			set {
				hashTagArray = value;
			}
		}

		public virtual List<MediaEntity> media {
			get { return mediaArray; }
			set {
				mediaArray = value;
			}
		}

		public virtual List<UserMention> user_mentions {
			set {
				mentionArray = value;
			}
		}
	}
}
