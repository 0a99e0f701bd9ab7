/*
 * Data contract for one like: its id, its URL and the user it names.
 */
using System.Runtime.Serialization;

namespace Pelvedor
{
	[DataContract(Name = "Like")]
	public class SFCLike
	{
		string _id;
		string _url;
		SFCActor _user;

		[DataMember(Name = "id")]
		public string Id {
			set { _id = value; }
		}

		[DataMember(Name = "url")]
		public string Url {
			set { _url = value; }
		}

		[DataMember(Name = "user")]
		public SFCActor User {
			set { _user = value; }
		}
	}
}
