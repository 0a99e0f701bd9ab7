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

		/// <summary>
		/// The photo in full size: the large one, else the small one.
		/// </summary>
		public string FullEmailPhotoUrl {
			get { return _LargePhotoUrl ?? _SmallPhotoUrl; }
		}

		[DataMember(Name = "smallPhotoUrl")]
		public string SmallPhotoUrl {
			get { return _SmallPhotoUrl; }
			set { _SmallPhotoUrl = value; }
		}
	}
}
