/*
 * Declares data-contract types for a paged list response: RootObject<T> holds one page of items
 * and its paging links, and SummaryObj wraps a Summary whose total_count gives Photo and
 * WallMessage their like and comment counts. Setting RootObject<T>.data can also build the shared
 * CachedData.CMS.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

using Foundation;
using Pelvedor.DataModel;

namespace FacebookModel
{
	[Preserve (AllMembers=true), System.Reflection.Obfuscation (Exclude = true)]
	[DataContract]
	public class Summary
	{
		int _total_count;
		[DataMember]
		public int total_count {
			internal get {
				return _total_count;
			}
			set {
				_total_count = value;
			}
		}
	}

	[Preserve (AllMembers=true), System.Reflection.Obfuscation (Exclude = true)]
	[DataContract]
	public class SummaryObj
	{
		Summary _summary;
		[DataMember]
		public Summary summary {
			internal get {
				return _summary;
			}
			set {
				_summary = value;
			}
		}
	}

	[Preserve (AllMembers=true), System.Reflection.Obfuscation (Exclude = true)]
	[DataContract]
	internal class Paging
	{
		string _previous;
		string _next;

		[DataMember]
		public string previous {
			set {
				_previous = value;
			}
		}

		[DataMember]
		public string next {
			set {
				_next = value;
			}
		}
	}

	[Preserve (AllMembers=true), System.Reflection.Obfuscation (Exclude = true)]
	[DataContract]
	internal class RootObject<T>
	{
		List<T> _data;
		Paging _paging;

		[DataMember]
		public List<T> data {
			set {
				_data = value;
				// A new CMSList is built only from a non-empty page while CachedData.CMS is still
				// null, so later pages leave its counts as they are. For each entry, an item
				// counts when it has a public property named by the entry's FieldName whose value
				// is non-null: with FieldName "message" and three items of which two have a
				// message, ReportedCount rises by two.
				if (!CachedData.IsEmpty (value)) {
					if (CachedData.CMS == null) {
						Pelvedor.CMSList cmsdata = new Pelvedor.CMSList (null);
						for (int i = 0; i < cmsdata.Count; i++) {
							_data.ForEach (item => {
								if (item.GetType ().GetProperty (cmsdata [i].FieldName) != null) {
									if (item.GetType ().GetProperty (cmsdata [i].FieldName).GetValue (item) != null) {
										cmsdata [i].ReportedCount++;
									}
								}
							});
						}
						CachedData.CMS = cmsdata;
					}
				}
			}
		}

		[DataMember]
		public Paging paging {
			set {
				_paging = value;
			}
		}
	}
}
