using System;
using System.Collections.Generic;
using System.Linq;

namespace Pelvedor
{
	/// <summary>
	/// What an item keeps by cache id without holding it alive: a kept object is given while it
	/// lives; the item's list (CMSList's id) and its current row (CMSListContent's id) are read from
	/// the item when they are not kept.
	/// </summary>
	internal class WeakCache
	{
		static readonly Dictionary<string, WeakReference> kept = new Dictionary<string, WeakReference>();

		readonly ApplicationItem owner;

		internal WeakCache(ApplicationItem owner)
		{
			this.owner = owner;
		}

		/// <summary>
		/// Keeps the object under the id for as long as something else holds it.
		/// </summary>
		internal static void Keep(string id, object value)
		{
			lock (kept)
				kept[id] = new WeakReference(value);
		}

		internal void Load(string id, Func<string, object, object> loaded)
		{
			LoadAsSync(id, loaded);
		}

		internal dynamic LoadAsSync(string id)
		{
			return LoadAsSync(id, null);
		}

		/// <summary>
		/// The object of the id, read now; the loaded callback gets the id and the object when there is one.
		/// </summary>
		internal dynamic LoadAsSync(string id, Func<string, object, object> loaded)
		{
			object value = null;
			lock (kept)
			{
				WeakReference reference;
				if (kept.TryGetValue(id, out reference))
					value = reference.Target;
			}
			if (value == null && owner != null)
			{
				if (id == CMSList.CreateCacheId())
					value = owner.DataSource != null && owner.DataSource.CMSList != null ? owner.DataSource.CMSList : ToList(Widgets.DataList.DLSettings.LoadData(owner));
				else if (id == CMSListContent.CreateCacheId())
					value = owner.DataSource != null ? owner.DataSource.Current : null;
			}
			if (value != null && loaded != null)
				loaded(id, value);
			return value;
		}

		static CMSList ToList(IList<CMSListContent> rows)
		{
			var list = new CMSList();
			if (rows != null)
				list.AddRange(rows);
			return list;
		}
	}
}
