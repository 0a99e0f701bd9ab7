using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Pelvedor
{
	/// <summary>
	/// The text of a feed item or comment, whole and as its typed segments.
	/// </summary>
	[DataContract(Name = "Body")]
	public class SFCBody
	{
		[DataMember(Name = "text")]
		public string Text { get; set; }

		[DataMember(Name = "messageSegments")]
		public List<SFCMessageSegment> MessageSegments { get; set; }
	}
}
