using System.Runtime.Serialization;

namespace Pelvedor
{
	/// <summary>
	/// Two sizes of the same photo, filled from the JSON only.
	/// </summary>
	[DataContract(Name = "Photo")]
	public class SFCPhoto
	{
		string _LargePhotoUrl;
		string _SmallPhotoUrl;

		[DataMember(Name = "largePhotoUrl")]
		public string LargePhotoUrl {
			set { _LargePhotoUrl = value; }
		}

		[DataMember(Name = "smallPhotoUrl")]
		public string SmallPhotoUrl {
			get { return _SmallPhotoUrl; }
			set { _SmallPhotoUrl = value; }
		}
	}
}
