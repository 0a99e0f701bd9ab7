/*
 * Entity set attached to a retweet. It overrides the urls, user-mention and media setters of
 * TwitterEntity, so deserialized lists land in this class's own fields, and it inherits every
 * other list member unchanged.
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
	class RetweetedEntities : TwitterEntity
	{
		List<UrlsEntity> urlsEntityArray;
		List<UserMention> mentionsArray;
		List<MediaEntity> mediaEntityArray;

		[DataMember]
		public override List<UrlsEntity> urls {
			set {
				urlsEntityArray = value;
			}
		}

		[DataMember]
		public override List<UserMention> user_mentions {
			set {
				mentionsArray = value;
			}
		}

		[DataMember]
		public override List<MediaEntity> media {
			set {
				mediaEntityArray = value;
			}
		}

	}
}
