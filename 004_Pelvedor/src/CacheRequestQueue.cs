using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Threading.Tasks;

namespace Pelvedor
{
	/// <summary>
	/// Runs cache requests in the background. An item is a file under the cache folder, named after
	/// the request's cache and id; a missing file is downloaded from the app's server first. The
	/// request completes with the file's url, also when the download failed (the file is then
	/// missing, and reading it gives nothing).
	/// </summary>
	internal class CacheRequestQueue
	{
		readonly object syncRoot = new object();
		readonly Dictionary<ICacheRequest<string>, Task> running = new Dictionary<ICacheRequest<string>, Task>();

		internal static string CacheFolder
		{
			get { return Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData), "Caches"); }
		}

		internal void Execute(ICacheRequest<string> request)
		{
			lock (syncRoot)
			{
				if (running.ContainsKey(request))
					return;
				running[request] = Task.Run(() => Run(request));
			}
		}

		/// <summary>
		/// Forgets the request and deletes its stored file, so the next request fetches it anew.
		/// </summary>
		internal void RemoveImageRequest(ICacheRequest<string> request)
		{
			lock (syncRoot)
			{
				running.Remove(request);
			}
			var path = PathOf(request);
			if (File.Exists(path))
				File.Delete(path);
		}

		static string PathOf(ICacheRequest<string> request)
		{
			var name = (request.ID ?? string.Empty).Trim('/').Replace('/', '_').Replace('?', '_').Replace('&', '_').Replace(':', '_');
			return Path.Combine(CacheFolder, request.CacheName ?? string.Empty, name);
		}

		void Run(ICacheRequest<string> request)
		{
			var path = PathOf(request);
			try
			{
				if (!File.Exists(path) && !string.IsNullOrEmpty(AppData.Url))
				{
					Directory.CreateDirectory(Path.GetDirectoryName(path));
					using (var client = new WebClient())
					{
						if (request.WebHeaderCollection != null)
							client.Headers.Add(request.WebHeaderCollection);
						client.DownloadFile(new Uri(new Uri(AppData.Url), request.ID), path);
					}
				}
			}
			catch (Exception ex)
			{
				Debug.LogError(Services.MessageType.Service, "Cache request {0} failed: {1}", request.ID, ex.Message);
			}
			finally
			{
				lock (syncRoot)
				{
					running.Remove(request);
				}
			}
			request.Complete(new Uri(path).AbsoluteUri);
		}
	}
}
