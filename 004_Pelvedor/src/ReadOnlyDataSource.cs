using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace Pelvedor
{
	/// <summary>
	/// A data source that only reads: it GETs an address as text, keeps the text under the key
	/// CreateCacheKeyDelegate makes of the address and turns it into an object with
	/// DataSourceParseHandler (told whether the text came from the network).
	/// </summary>
	internal class ReadOnlyDataSource<TObject, TKey, TData>
	{
		readonly Dictionary<TKey, TData> kept = new Dictionary<TKey, TData>();

		internal ReadOnlyDataSource(string name, string applicationId)
		{
			Name = name;
			ApplicationId = applicationId;
		}

		internal string Name { get; private set; }

		internal string ApplicationId { get; private set; }

		public Func<string, TData, TKey> CreateCacheKeyDelegate { get; set; }

		public Func<TData, bool, TObject> DataSourceParseHandler { get; set; }

		/// <summary>
		/// The parsed object of the address: the kept text unless options say ForceLoad or none
		/// is kept, else the text fetched now. A failed fetch faults the task.
		/// </summary>
		public Task<TObject> LoadAsync(string url, object state, LoadOptions options)
		{
			var key = CreateCacheKeyDelegate != null ? CreateCacheKeyDelegate(url, default(TData)) : default(TKey);
			return Task.Run(() => {
				TData data = default(TData);
				bool found = false;
				if (key != null)
					lock (kept)
						found = kept.TryGetValue(key, out data);
				bool network = options == LoadOptions.ForceLoad || !found;
				if (network)
				{
					using (var client = new HttpClient())
					{
						var response = client.GetAsync(url).Result;
						response.EnsureSuccessStatusCode();
						data = (TData)(object)response.Content.ReadAsStringAsync().Result;
					}
					if (key != null)
						lock (kept)
							kept[key] = data;
				}
				return DataSourceParseHandler != null ? DataSourceParseHandler(data, network) : default(TObject);
			});
		}
	}
}
