using System.Runtime.Serialization;

namespace Pelvedor
{
	/// <summary>
	/// The user or record behind a feed item, comment or like: its name and photo as the feed JSON gives them.
	/// </summary>
	[DataContract(Name = "Actor")]
	public class SFCActor
	{
		[DataMember(Name = "id")]
		public string Id { get; set; }

		[DataMember(Name = "name")]
		public string Name { get; set; }

		[DataMember(Name = "photo")]
		public SFCPhoto Photo { get; set; }

		/// <summary>
		/// True when the feed gave the actor a photo.
		/// </summary>
		public bool HasImage()
		{
			return Photo != null;
		}
	}
}
