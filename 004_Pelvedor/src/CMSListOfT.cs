using System.Collections.Generic;
using Pelvedor.DataModel;
using System;
using System.Xml.Serialization;
using System.Collections.ObjectModel;
using Pelvedor.Services;

namespace Pelvedor
{
	/// <summary>
	/// The list holds its records directly as a List&lt;T&gt;, so load metadata such as the fields,
	/// table and state sit beside the items rather than in them.
	/// </summary>
	[System.Diagnostics.DebuggerDisplay(@"CMS List: {Name}")]
	[Foundation.Preserve(AllMembers = true)]
	internal class CMSList<T> : List<T> where T : AMObject
	{
		ICMSDataService cmsDataService;
		List<AMDataField> ddfields;
		AMDataTable ddtable;
		bool isLoaded;
		object internalUsageLock;
		object externalUsageLock;
		CMSListState state;
		string name;
		string description;
		bool isActive;
		string sortExpression;
		ReadOnlyCollection<AMForeignKey> relatedCmsLists;
		ReadOnlyCollection<AMForeignKey> externalRelatedCmsLists;
		Func<object, bool> loadData;
		Dictionary<string, AMRelation> relationCache;

		/// <summary>
		/// The id of the cmslist.
		/// Attention: Id != ApplicationItemId !
		/// </summary>
		/// <value>The identifier.</value>
		public Guid Id { get; set; }

		/// <summary>
		/// Name is shown in the debugger display, so a null name appears blank there.
		/// </summary>
		public string Name { get { return name; } set { name = value; } }

		public string Description { get { return description; } set { description = value; } }

		public bool IsActive { get { return isActive; } set { isActive = value; } }

		public Guid UserId { get; set; }

		public Guid ApplicationItemId { get; set; }

		public Guid CmsListTypeId { get; set; }

		public Guid? DataTableId { get; set; }

		public string SortExpression { get { return sortExpression; } set { sortExpression = value; } }

		/// <summary>
		/// The setter only stores the flag. It does not raise IsLoadedChanged.
		/// </summary>
		[XmlIgnore]
		public bool IsLoaded { get { return isLoaded; } set { isLoaded = value; } }

		[XmlIgnore]
		internal CMSListState State {
			get { return state; }
			set { state = value; }
		}

		[XmlIgnore]
		public List<AMDataField> DataFields { get { return ddfields; } set { ddfields = value; } }

		[XmlIgnore]
		public AMDataTable DataTable { get { return ddtable; } set { ddtable = value; } }

		/// <summary>
		/// If the caller instance has its flag "IsExternalList" to false, then all foreign keys, that are DB-fields of the surrogate DataTable
		/// of the caller CMSList, are identified as Children (Wheel and or paperfold lists) to be loaded before the caller list is done loading.
		/// When we then call LoadInternal() to load the caller's children, we should also scan their sub CMSList children for foreigh keys and
		/// load them without bothering the user. The glue forcing this behaviour it the external flag of the child CMSLists.
		/// </summary>
		/// <value>The related cms lists.</value>
		[XmlIgnore]
		public ReadOnlyCollection<AMForeignKey> RelatedCmsLists { get { return relatedCmsLists; } protected set { relatedCmsLists = value; } }

		[XmlIgnore]
		public ReadOnlyCollection<AMForeignKey> ExternalRelatedCmsLists { get { return externalRelatedCmsLists; } protected set { externalRelatedCmsLists = value; } }

		/// <summary>
		/// This is the delegate member that is assigned to the loader action of the cms lists 
		/// </summary>
		[XmlIgnore]
		internal Func<object, bool> LoadData {
			get { return loadData; }
			set { loadData = value; }
		}

		[XmlIgnore]
		public Dictionary<string, AMRelation> RelationCache { get { return relationCache; } protected set { relationCache = value; } }

		#region Events

		/// <summary>
		/// Nothing in this class raises this event.
		/// </summary>
		internal event EventHandler IsLoadedChanged;

		#endregion

		#region Construction

		public CMSList()
		{
		}

		/// <summary>
		/// The items are copied into the list. The metadata fields all start at their defaults, so
		/// IsLoaded is false and DataFields is null.
		/// </summary>
		public CMSList(IEnumerable<T> items) : base(items)
		{
		}

		/// <summary>
		/// Neither instance nor copyContent is read here, so the new list starts empty whatever
		/// copyContent is.
		/// </summary>
		public CMSList(CMSList instance, bool copyContent)
		{
		}

		#endregion

		#region Resources to resolve local and remote references

		/// <summary>
		///  Removed support for reference data to be resolved remotely (had no local foreign keys).
		/// </summary>
		internal void ResolveRelatedCMSLists()
		{
		}

		internal void ResetDataFields()
		{
		}

		internal void RegisterRelation(string fieldPath, AMRelation relation)
		{
		}
		#endregion

		internal void SubscribeToIsLoadedChangedEventWhenRequired(EventHandler onIsLoadedChanged, out bool didSubscribe)
		{
			// The out parameter is always set to false and the handler is never attached, so
			// callers must not expect IsLoadedChanged to fire.
			didSubscribe = false;
		}
	}
}
