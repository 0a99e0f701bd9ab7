using Pelvedor.Services;

namespace Pelvedor.DataModel
{
	/// <summary>
	/// Links a column in a local CMS list to a column in a foreign CMS list.
	/// </summary>
	internal class AMForeignKey
	{
		/// <summary>
		/// Readonly, so the object used for locking cannot be swapped while a lock is held.
		/// </summary>
		private readonly object syncRoot;
		private readonly ICMSDataService cmsDataService;
		private CMSList localCmsList;
		private CMSList foreignCmsList;
		private AMDataField localColumn;
		private AMDataField foreignColumn;
		private bool isRefferedByForeignCMSList;

		internal CMSList LocalCMSList
		{
			set
			{
			}
		}

		internal AMDataField LocalColumn
		{
			set
			{
			}
		}

		internal bool IsSystemRelation
		{
			get;
		}

		internal CMSList ForeignCMSList
		{
			set
			{
			}
		}

		internal AMDataField ForeignColumn
		{
			set
			{
			}
		}

		internal bool IsRefferedByForeignCMSList
		{
			set
			{
			}
		}

		/// <summary>
		/// Private, so code outside the class cannot create a key without both ends of the link;
		/// reflection can still reach it.
		/// </summary>
		private AMForeignKey()
		{
		}

		/// <summary>
		/// A key from the column of a local list, as used by relation filters.
		/// </summary>
		internal AMForeignKey(CMSList localCmsList, AMDataField localColumn)
		{
			this.localCmsList = localCmsList;
			this.localColumn = localColumn;
		}

		/// <summary>
		/// The local list and its key column.
		/// </summary>
		internal CMSList List
		{
			get { return localCmsList; }
		}

		internal AMDataField Field
		{
			get { return localColumn; }
		}

		public AMForeignKey(CMSList localCmsList, AMDataField localColumn, CMSList foreignCmsList, AMDataField foreignColumn, bool isRefferedByForeignCMSList)
		{
		}
	}
}
