/*
 * Entity set for a user that overrides only user_urls and descriptions as data members. Every
 * other list keeps the inherited storage.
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
	class UserEntity : TwitterEntity
	{
		List<UserEntity> userEntityArray;
		List<Description> descriotionArray;

		[DataMember]
		public override List<UserEntity> user_urls {
			set {
				userEntityArray = value;
			}
		}

		[DataMember]
		public override List<Description> descriptions {
			set {
				descriotionArray = value;
			}
		}

	}
}
