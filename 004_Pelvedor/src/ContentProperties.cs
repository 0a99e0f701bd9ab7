using System.Collections.Generic;
using System.Linq;

namespace Pelvedor
{
	/// <summary>
	/// The fields of a content by name, as the content keeps them: reading, adding and removing one
	/// changes the content.
	/// </summary>
	internal class ContentProperties
	{
		readonly CMSListContent owner;

		internal ContentProperties(CMSListContent owner)
		{
			this.owner = owner;
		}

		internal PropertyValue this[string name]
		{
			get { return new PropertyValue(owner[name]); }
		}

		internal bool ContainsKey(string name)
		{
			return owner.FieldNames.Contains(name);
		}

		internal void Add(string name, object value)
		{
			owner[name] = value;
		}

		internal bool Remove(string name)
		{
			return owner.RemoveField(name);
		}

		/// <summary>
		/// Puts the fields in the order of their names.
		/// </summary>
		internal void Sort()
		{
			owner.SortFields();
		}
	}
}
