using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

namespace Pelvedor
{
	/// <summary>
	/// Background work of the caches: running work later or off the main thread, and the caches
	/// by the type of data they hold, for a request that has to be handed to another cache.
	/// </summary>
	internal class WS
	{
		static readonly Dictionary<Type, object> caches = new Dictionary<Type, object>();

		readonly int delay;

		internal WS() : this(0)
		{
		}

		WS(int delay)
		{
			this.delay = delay;
		}

		/// <summary>
		/// The cache that holds data of type T for a request (null when there is none).
		/// </summary>
		internal static object GetRequest<T>(ICacheRequest<string> request)
		{
			lock (caches)
			{
				object cache;
				return caches.TryGetValue(typeof(T), out cache) ? cache : null;
			}
		}

		internal static void Register(Type dataType, object cache)
		{
			lock (caches)
				caches[dataType] = cache;
		}

		/// <summary>
		/// A dispatcher whose work starts the given number of milliseconds later.
		/// </summary>
		internal WS DispatchAfter(int milliseconds)
		{
			return new WS(delay + milliseconds);
		}

		internal Task DispatchOnBackground(Action action)
		{
			if (delay > 0)
				return Task.Delay(delay).ContinueWith(t => action());
			return Task.Run(action);
		}

		/// <summary>
		/// Makes sure a written file has reached the disk.
		/// </summary>
		internal Task FlushToOSAsync(string path)
		{
			return Task.Run(() =>
			{
				if (!File.Exists(path))
					return;
				using (var stream = new FileStream(path, FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite))
					stream.Flush(true);
			});
		}
	}
}
