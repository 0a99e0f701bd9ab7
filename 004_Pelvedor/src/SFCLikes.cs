/*
 * Data contract for a page of likes: a total count, the likes on this page, a separate myLike
 * entry and the URLs of the next, current and previous pages.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Pelvedor
{
	[DataContract(Name = "Likes")]
	public class SFCLikes
	{
		int _Total;
		List<SFCLike> _Likes;
		SFCLike _myLike;
		string _nextPageUrl;
		string _currentPageUrl;
		string _previousPageUrl;
		[DataMember(Name = "total")]
		public int Total {
			set { _Total = value; }
		}

		[DataMember(Name = "likes")]
		public List<SFCLike> Likes {
			set { _Likes = value; }
		}

		/// <summary>
		/// The myLike key is read into a single SFCLike, kept apart from the likes list.
		/// </summary>
		[DataMember(Name = "myLike")]
		public SFCLike MyLike {
			set { _myLike = value; }
		}

		[DataMember(Name = "nextPageUrl")]
		public string NextPageUrl {
			set { _nextPageUrl = value; }
		}

		[DataMember(Name = "currentPageUrl")]
		public string CurrentPageUrl {
			set { _currentPageUrl = value; }
		}

		[DataMember(Name = "previousPageUrl")]
		public string PreviousPageUrl {
			set { _previousPageUrl = value; }
		}
	}
}
