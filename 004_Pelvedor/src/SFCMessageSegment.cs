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
			set { _Type = value; }
		}

		[DataMember(Name = "text")]
		public string Text {
			set { _Text = value; }
		}
	}
}
