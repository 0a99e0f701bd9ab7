/*
 * Data-contract record for one mentioned user. Each key, matched by the name in its DataMember, is
 * written into a private field through a set-only property.
 */
namespace Pelvedor
{
	using System;
	using System.Collections.Generic;
	using System.Runtime.Serialization;
	using Foundation;

	[Serializable]
	[DataContract(Name = "usermention")]
	[Preserve(AllMembers = true)]
	class UserMention
	{
		string screennameValue;
		string nameValue;
		/// <summary>
		/// idValue takes the id key, and rstr takes the id_str key.
		/// </summary>
		long idValue;
		string rstr;
		List<long> rangeArray;

		[DataMember(Name = "screen_name")]
		public string screen_name {
			set {
				screennameValue = value;
			}
		}

		[DataMember(Name = "name")]
		public string name {
			set {
				nameValue = value;
			}
		}

		[DataMember(Name = "id")]
		public long id {
			set {
				idValue = value;
			}
		}

		[DataMember(Name = "id_str")]
		public string id_str {
			set {
				rstr = value;
			}
		}

		[DataMember(Name = "indices")]
		public List<long> indices {
			set {
				rangeArray = value;
			}
		}
	}
}
