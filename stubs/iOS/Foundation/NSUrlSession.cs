// Stand-in of the iOS SDK: URL sessions. A download task fetches its address (http, https or a file)
// into a temporary file and hands it, with the response or the error, to the completion handler.
using System;
using System.IO;
using System.Net;
using System.Threading.Tasks;

namespace Foundation
{
	public delegate void NSUrlDownloadSessionResponse (NSUrl location, NSUrlResponse response, NSError error);

	public class NSUrlSession : NSObject
	{
		public static NSUrlSession SharedSession { get; } = new NSUrlSession ();

		public virtual NSUrlSessionDownloadTask CreateDownloadTask (NSUrlRequest request, NSUrlDownloadSessionResponse completionHandler)
		{
			return new NSUrlSessionDownloadTask (request, completionHandler);
		}
	}

	public class NSUrlSessionTask : NSObject
	{
		public virtual void Resume () { }
	}

	public class NSUrlSessionDownloadTask : NSUrlSessionTask
	{
		readonly NSUrlRequest request;
		readonly NSUrlDownloadSessionResponse completionHandler;

		internal NSUrlSessionDownloadTask (NSUrlRequest request, NSUrlDownloadSessionResponse completionHandler)
		{
			this.request = request;
			this.completionHandler = completionHandler;
		}

		/// <summary>
		/// Starts the download on a worker; the handler runs there when it ends, as on iOS.
		/// </summary>
		public override void Resume ()
		{
			Task.Run (() => {
				var temp = Path.GetTempFileName ();
				try {
					var address = new Uri (request.Url.AbsoluteString);
					string mimeType;
					using (var client = new WebClient ()) {
						client.DownloadFile (address, temp);
						mimeType = address.IsFile ? MimeTypeOf (address.LocalPath) : client.ResponseHeaders? [HttpResponseHeader.ContentType];
					}
					completionHandler?.Invoke (NSUrl.FromFilename (temp), new NSUrlResponse { Url = request.Url, MimeType = mimeType }, null);
				} catch (Exception ex) when (ex is WebException || ex is IOException || ex is UriFormatException) {
					completionHandler?.Invoke (null, null, new NSError (NSError.NSUrlErrorDomain, -1, NSDictionary.FromObjectAndKey (new NSString (ex.Message), NSError.LocalizedDescriptionKey)));
				} finally {
					File.Delete (temp);
				}
			});
		}

		static string MimeTypeOf (string path)
		{
			var extension = Path.GetExtension (path).ToLowerInvariant ();
			return extension == ".html" || extension == ".htm" ? "text/html" : extension == ".txt" || extension == ".xml" ? "text/plain" : "application/octet-stream";
		}
	}
}
