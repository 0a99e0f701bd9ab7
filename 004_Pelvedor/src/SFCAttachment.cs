using System.Runtime.Serialization;

namespace Pelvedor
{
	/// <summary>
	/// A file or link attached to a feed item.
	/// </summary>
	[DataContract(Name = "Attachment")]
	public class SFCAttachment
	{
		[DataMember(Name = "id")]
		public string Id { get; set; }

		[DataMember(Name = "title")]
		public string Title { get; set; }

		[DataMember(Name = "downloadUrl")]
		public string DownloadUrl { get; set; }
	}
}
