using System;
using System.Collections.Generic;

namespace Pelvedor
{
	/// <summary>
	/// What an item keeps by cache id without holding it alive: a kept object is given while it
	/// lives; the item's list (CMSList's id; none before it is given) and its current row (CMSListContent's id, an empty row before
	/// one is chosen) and the chat's state (CHATController's id) are read from the item when they are not kept.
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

		/// <summary>
		/// The item the cache belongs to.
		/// </summary>
		internal ApplicationItem ApplicationItem
		{
			get { return owner; }
		}

		/// <summary>
		/// Hands the cache to the function once what is kept under the id is loaded.
		/// </summary>
		internal void Load(string id, Func<WeakCache, object> loaded, bool handOnCache = true)
		{
			LoadAsSync(id);
			loaded(this);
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
					value = owner.DataSource != null ? owner.DataSource.CMSList : null;
				else if (id == CMSListContent.CreateCacheId())
					value = owner.DataSource != null && owner.DataSource.Current != null ? owner.DataSource.Current : new CMSListContent();
				else if (id == Widgets.CHATController.CreateCacheID)
					value = new Widgets.ChatState { IsEnabled = IoC.ServiceLocator.Get<ApplicationContext>()?.Application?.IsChatEnabled ?? false };
			}
			if (value != null && loaded != null)
				loaded(id, value);
			return value;
		}
	}
}
