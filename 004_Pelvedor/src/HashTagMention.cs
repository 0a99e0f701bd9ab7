/*
 * Data-contract record for one hashtag. Its text and indices keys are written through set-only
 * properties into private fields.
 */
namespace Pelvedor
{
	using System;
	using System.Collections.Generic;
	using System.Runtime.Serialization;
	using Foundation;

	[Serializable]
	[DataContract(Name = "hashtags")]
	[Preserve(AllMembers = true)]
	class HashTagMention
	{
		string textValue;
		List<long> indiceArray;

		[DataMember(Name = "text")]
		public string text {
			set {
				textValue = value;
			}
		}

		[DataMember(Name = "indices")]
		public List<long> indices {
			set {
				indiceArray = value;
			}
		}
	}
}
