using Foundation;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Runtime.Serialization;

namespace Pelvedor.DataModel
{
	/// <summary>
	/// The data-contract name maps this type to the JSON root object of the token reply.
	/// </summary>
	[DataContract(Name = "RootObject")]
	[Preserve(AllMembers = true)]
	class WSAuthorizationToken
	{
		string id;

		string issuedAt;

		string scope;

		string instanceUrl;

		string signature;

		string accessToken;

		string token;

		string tokenSecret;
        string refreshToken;
		
		/// <summary>
		/// The member names follow the token reply's JSON keys, including oauth_token,
		/// oauth_token_secret and refreshtoken; renaming a property does not change the key read.
		/// </summary>
		[DataMember(Name="id")]
		public string Id
		{
			set
			{
				id = value;
			}
		}
		
		[DataMember(Name="issued_at")]
		public string IssuedAt
		{
			set
			{
				issuedAt = value;
			}
		}
		
		[DataMember(Name="scope")]
		public string Scope
		{
			set
			{
				scope = value;
			}
		}
		
		[DataMember(Name="instance_url")]
		public string InstanceUrl
		{
			set
			{
				instanceUrl = value;
			}
		}
		
		[DataMember(Name="signature")]
		public string Signature
		{
			set
			{
				signature = value;
			}
		}
		
		[DataMember(Name="access_token")]
		public string AccessToken
		{
			get { return accessToken; }
			set
			{
				accessToken = value;
			}
		}
		
		[DataMember(Name="oauth_token")]
		public string Token
		{
			set
			{
				token = value;
			}
		}
		
		[DataMember(Name="oauth_token_secret")]
		public string TokenSecret
		{
			set
			{
				tokenSecret = value;
			}
		}
		
		[DataMember(Name="refreshtoken")]
		public string RefreshToken
		{
			get { return refreshToken; }
			set
			{
				refreshToken = value;
			}
		}
	}
}
