using System.Runtime.Serialization;

namespace Pelvedor
{
	/// <summary>
	/// The application a feed item or comment was posted from.
	/// </summary>
	[DataContract(Name = "ClientInfo")]
	public class SFCClientInfo
	{
		[DataMember(Name = "applicationName")]
		public string ApplicationName { get; set; }

		[DataMember(Name = "applicationUrl")]
		public string ApplicationUrl { get; set; }
	}
}
