using System.Runtime.CompilerServices;

namespace Pelvedor
{
	/// <summary>
	/// Image ids on an ApplicationItem are tracked in its RegisteredListeners so they can be
	/// released together.
	/// </summary>
	internal class ImageCache<TImage> : Cache<string, TImage>
	{
		/// <summary>
		/// Subscribe, this will tell the cache that some object is using an image with this id.
		/// If the object is a collection of ApplicationItems then there is an overloaded method
		/// that should be used instead, as that will clean up when the collection becomes empty.
		/// </summary>
		/// <param name="id"></param>
		internal void Subscribe(string id)
		{
			// Subscribing by id alone only logs; nothing is recorded for later cleanup.
			new { id, Reason = Message, Urgent = false }.Log("Cache", "Subscribing to id");
		}

		internal void Subscribe(ApplicationItem appItem, string id)
		{
			// Keep a reference to the listener so we can unregister in the future
			appItem.RegisteredListeners.Add(id);
			new { ApplicationItem = appItem.Name, imageId = id}.Log("Cache", "Subscribing on ApplicationItem to id");
		}
		/// <summary>
		/// Unsubscribe. This will tell the cache that it will no longer need images with this id.
		/// An image in the cache that no longer has subscribers will get removed soon or later
		/// </summary>
		/// <param name="id"></param>
		internal void Unsubscribe(ApplicationItem appItem, string id)
		{
			appItem.RegisteredListeners.Remove(id);
			new { appItem = appItem.Name, imageId = id }.Log("Cache", "Unsubscribing on appItem");
		}

		internal void Unsubscribe(string id)
		{
			// Like Subscribe(string), this only logs and evicts nothing.
			new { id, Message }.Log("Cache", "Unsubscribing using id");
		}

		internal void Unsubscribe(ApplicationItem appItem)
		{
			new {Message, AppItemName = appItem.Name }.Log("Cache", "Unsubscribing using appItem");
			// Handlers are evicted for every id before the list is cleared; clearing inside the
			// loop would break the enumeration.
			foreach (var id in appItem.RegisteredListeners)
			{
				EvictHandlers (id);
			}
			appItem.RegisteredListeners.Clear (); // Remove all entries
		}
	}
}
