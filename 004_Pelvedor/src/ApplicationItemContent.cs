using System.Collections.Generic;

namespace Pelvedor
{
	/// <summary>
	/// What an application item holds besides its children: objects such as the data a data list
	/// shows, its property values by ApplicationItemProperties position, and its named content data.
	/// </summary>
	class ApplicationItemContent : List<object>
	{
		/// <summary>
		/// The value at the position; null for a position the content does not hold.
		/// </summary>
		public new object this[int index]
		{
			get { return index >= 0 && index < Count ? base[index] : null; }
			set { base[index] = value; }
		}

		/// <summary>
		/// The item's content data by name (e.g. "BackgroundColor", "Foto").
		/// </summary>
		internal Dictionary<string, object> Data { get; } = new Dictionary<string, object>();

		public ApplicationItemContent()
		{
		}

		/// <summary>
		/// Content of the item, made of the given fields.
		/// </summary>
		internal ApplicationItemContent(ApplicationItem item, List<DataModel.AMDataField> fields)
		{
			Owner = item;
			Fields = fields;
		}

		internal ApplicationItem Owner { get; private set; }

		/// <summary>
		/// The id, value (e.g. a reward's cost), kind and origin of the content the item shows.
		/// </summary>
		internal System.Guid Id { get { return Owner != null ? Owner.Source.Id : System.Guid.Empty; } }

		internal string Value { get { return Owner != null ? System.Convert.ToString(Owner.Source["Value"]) : null; } }

		internal CMSListContent.CMSType CMSType { get { return CMSListContent.CMSType.CMSList; } }

		internal CMSListContent.CMSType Source { get { return Owner != null ? Owner.Source.Source : CMSListContent.CMSType.CMSList; } }

		internal List<DataModel.AMDataField> Fields { get; private set; }

		/// <summary>
		/// The item's content value by name: its content data, else the item's property of that name.
		/// </summary>
		internal string this[string name]
		{
			get
			{
				object value;
				if (Data.TryGetValue(name, out value) && value != null)
					return value.ToString();
				return Owner == null ? null : Owner[name];
			}
		}
}
}
