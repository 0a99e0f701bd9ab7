using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Threading;

namespace Pelvedor.Services
{
	/// <summary>
	/// Downloads images in the background, one at a time, into the app's image folder; each is
	/// stored under the key it was queued with (see CCHistoryDataConnector).
	/// </summary>
	internal class SyncService
	{
		static readonly SyncService reference = new SyncService();

		readonly Queue<KeyValuePair<Uri, string>> pending = new Queue<KeyValuePair<Uri, string>>();
		bool running;

		/// <summary>
		/// The one instance of the app.
		/// </summary>
		internal static SyncService Reference
		{
			get { return reference; }
		}

		/// <summary>
		/// Folder the images are stored in.
		/// </summary>
		internal static string ImageFolder
		{
			get { return Path.Combine(FileSystem.DocumentsFolder, "Images"); }
		}

		/// <summary>
		/// The stored file of the key; null while the image has not been downloaded.
		/// </summary>
		internal static string GetImagePath(string key)
		{
			var path = Path.Combine(ImageFolder, key);
			return File.Exists(path) ? path : null;
		}

		/// <summary>
		/// Queues the image for download under the key; an image already stored under the key is
		/// not fetched again.
		/// </summary>
		internal void QueueImageDownloadRequest(Uri url, string key)
		{
			if (url == null || string.IsNullOrEmpty(key) || GetImagePath(key) != null)
				return;
			lock (pending)
			{
				pending.Enqueue(new KeyValuePair<Uri, string>(url, key));
				if (running)
					return;
				running = true;
			}
			ThreadPool.QueueUserWorkItem(_ => ProcessQueue());
		}

		void ProcessQueue()
		{
			while (true)
			{
				KeyValuePair<Uri, string> request;
				lock (pending)
				{
					if (pending.Count == 0)
					{
						running = false;
						return;
					}
					request = pending.Dequeue();
				}
				try
				{
					Directory.CreateDirectory(ImageFolder);
					var path = Path.Combine(ImageFolder, request.Value);
					using (var client = new WebClient())
						client.DownloadFile(request.Key, path + ".part");
					File.Delete(path);
					File.Move(path + ".part", path);
				}
				catch (Exception ex)
				{
					Debug.LogError(MessageType.Service, "Image download of {0} failed: {1}", request.Key, ex.Message);
				}
			}
		}
	}
}
