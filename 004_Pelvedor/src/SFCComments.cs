/*
 * Data contract for one page of comments: a total count, the comments on this page and the URLs of
 * the next, current and previous pages.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Pelvedor
{
	[DataContract(Name = "Comments")]
	public class SFCComments
	{
		int _Total;
		List<SFCComment> _Comments;
		string _nextPageUrl;
		string _currentPageUrl;
		string _previousPageUrl;

		public SFCComments ()
		{
		}

		[DataMember(Name = "total")]
		public int Total {
			set { _Total = value; }
		}

		/// <summary>
		/// Each entry is read with the SFCComment contract, so its keys must match those names.
		/// </summary>
		[DataMember(Name = "comments")]
		public List<SFCComment> Comments {
			set { _Comments = value; }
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
