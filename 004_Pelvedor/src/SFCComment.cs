/*
 * Data contract for one comment in a JSON response: the serializer matches each named JSON key to
 * its setter, which stores the value in a private field.
 */
using System.Runtime.Serialization;

namespace Pelvedor
{
	/// <summary>
	/// The DataMember names are the JSON keys, so renaming a C# property does not change what is
	/// read.
	/// </summary>
	[DataContract(Name = "Comment")]
	public class SFCComment
	{
		string _Id;
		SFCClientInfo _clientInfo;
		string _url;
		string _createdDate;
		SFCBody _body;
		SFCActor _user;
		bool _deletable;

		[DataMember(Name = "id")]
		public string Id {
			set { _Id = value; }
		}

		[DataMember(Name = "clientInfo")]
		public SFCClientInfo clientInfo {
			set { _clientInfo = value; }
		}

		[DataMember(Name = "url")]
		public string url {
			set { _url = value; }
		}

		[DataMember(Name = "createdDate")]
		public string createdDate {
			set { _createdDate = value; }
		}

		[DataMember(Name = "body")]
		public SFCBody body {
			set { _body = value; }
		}

		[DataMember(Name = "user")]
		public SFCActor User {
			set { _user = value; }
		}

		[DataMember(Name = "deletable")]
		public bool Deletable {
			set { _deletable = value; }
		}
	}
}
