using System;
using System.IO;
using System.Net;
using System.Threading.Tasks;

namespace Pelvedor.WebService
{
	/// <summary>
	/// Fetches what web addresses hold, off the main thread.
	/// </summary>
	internal class WebDataProvider
	{
		/// <summary>
		/// Downloads what the address holds and hands it to received as a stream, on a worker
		/// thread; an address that gives nothing (none, unreachable, an error status) is not handed on.
		/// </summary>
		internal void GetUriContent(string url, Action<Stream> received)
		{
			if (string.IsNullOrEmpty(url) || received == null)
				return;
			Task.Run(() => {
				byte[] data;
				try {
					using (var client = new WebClient())
						data = client.DownloadData(url);
				}
				catch (WebException) {
					return;
				}
				received(new MemoryStream(data));
			});
		}
	}
}
