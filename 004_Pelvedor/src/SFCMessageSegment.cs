using System.Runtime.Serialization;

namespace Pelvedor
{
	/// <summary>
	/// One typed piece of a message body; the text is kept as sent.
	/// </summary>
	[DataContract(Name = "MessageSegment")]
	public class SFCMessageSegment
	{
		string _Type;
		string _Text;
		[DataMember(Name = "type")]
		public string Type {
			get { return _Type; }
			set { _Type = value; }
		}

		[DataMember(Name = "text")]
		public string Text {
			get { return _Text; }
			set { _Text = value; }
		}

		/// <summary>
		/// The record a mention segment names (the mentioned user).
		/// </summary>
		[DataMember(Name = "record")]
		public SFCActor Record { get; set; }
	}
}
