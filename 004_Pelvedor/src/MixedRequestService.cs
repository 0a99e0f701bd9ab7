using System;
using System.IO;
using System.Net;
using System.Text;
using Pelvedor.Services;

namespace Pelvedor
{
	/// <summary>
	/// Answers a request live when the server can be reached, keeping the answer in the request's
	/// file, and from that file when it cannot.
	/// </summary>
	internal class MixedRequestService : IMixedRequestService
	{
		/// <summary>
		/// The answer to the request as text (string) or bytes (byte[]); throws when it can be had
		/// neither live nor from the file.
		/// </summary>
		public TData GetResponse<TData> (NetworkRequest request)
		{
			var file = string.IsNullOrEmpty (request.Filepath) ? null : Path.Combine (CacheRequestQueue.CacheFolder, request.Filepath);
			byte[] bytes;
			try {
				using (var client = new WebClient ()) {
					if (request.Credential != null)
						client.Credentials = request.Credential;
					if (request.Headers != null)
						client.Headers.Add (request.Headers);
					bytes = client.DownloadData (request.Url);
				}
				if (file != null) {
					Directory.CreateDirectory (Path.GetDirectoryName (file));
					File.WriteAllBytes (file, bytes);
				}
			} catch (WebException) {
				if (file == null || !File.Exists (file))
					throw;
				bytes = File.ReadAllBytes (file);
			}

			if (typeof (TData) == typeof (byte[]))
				return (TData)(object)bytes;
			if (typeof (TData) == typeof (string))
				return (TData)(object)Encoding.UTF8.GetString (bytes);
			throw new NotSupportedException ("A response cannot be read as " + typeof (TData).Name);
		}
	}
}
