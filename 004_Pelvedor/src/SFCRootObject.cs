/*
 * Data contract for the top level of a response: its items, each read with the SFCItem contract,
 * plus the next-page, current-page and isModified URLs.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Pelvedor
{
	[DataContract(Name = "RootObject")]
	public class SFCRootObject
	{
		List<SFCItem> _Items;
		string _nextPageUrl;
		string _currentPageUrl;
		string _isModifiedUrl;

		[DataMember(Name = "items")]
		public List<SFCItem> Items {
			set { _Items = value; }
		}

		[DataMember(Name = "nextPageUrl")]
		public string NextPageUrl {
			set { _nextPageUrl = value; }
		}

		[DataMember(Name = "currentPageUrl")]
		public string CurrentPageUrl {
			set { _currentPageUrl = value; }
		}

		[DataMember(Name = "isModifiedUrl")]
		public string IsModifiedUrl {
			set { _isModifiedUrl = value; }
		}
	}
}
