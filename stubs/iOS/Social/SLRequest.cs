// Stand-in of the iOS SDK: a request to a social service's web API on behalf of a device account.
// It is performed for real over HTTP: a GET carries the parameters in the query, a POST as a form
// body; the account signs it with an OAuth header whose oauth_token is the account's user name.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using Accounts;
using Foundation;

namespace Social
{
	public class SLRequest : NSObject
	{
		public SLRequest (SLServiceKind serviceType, SLRequestMethod requestMethod, NSUrl url, NSDictionary parameters)
		{
			ServiceType = serviceType;
			RequestMethod = requestMethod;
			Url = url;
			Parameters = parameters;
		}

		public static SLRequest Create (string serviceType, SLRequestMethod requestMethod, NSUrl url, NSDictionary parameters) =>
			new SLRequest (SLServiceKind.Twitter, requestMethod, url, parameters);

		public SLServiceKind ServiceType { get; }
		public SLRequestMethod RequestMethod { get; }
		public NSUrl Url { get; }
		public NSDictionary Parameters { get; }
		public ACAccount Account { get; set; }

		/// <summary>
		/// Sends the request on a worker; the handler runs there with the body and status, or with
		/// an error when the service cannot be reached, as on iOS.
		/// </summary>
		public void PerformRequest (SLRequestHandler handler)
		{
			Task.Run (() => Perform (Url, RequestMethod.ToString ().ToUpperInvariant (), Parameters, Account, handler));
		}

		internal static void Perform (NSUrl url, string method, NSDictionary parameters, ACAccount account, SLRequestHandler handler)
		{
			try {
				string form = parameters == null ? "" : string.Join ("&", parameters.Select (p =>
					Uri.EscapeDataString (p.Key.ToString ()) + "=" + Uri.EscapeDataString (Value (p.Value))));
				string address = url.AbsoluteString;
				if (method == "GET" && form.Length > 0)
					address += (address.Contains ("?") ? "&" : "?") + form;
				var request = (HttpWebRequest) WebRequest.Create (address);
				request.Method = method;
				if (account != null)
					request.Headers [HttpRequestHeader.Authorization] = "OAuth oauth_consumer_key=\"ios\", oauth_token=\"" + Uri.EscapeDataString (account.Username) + "\"";
				if (method != "GET") {
					var body = Encoding.UTF8.GetBytes (form);
					request.ContentType = "application/x-www-form-urlencoded";
					request.ContentLength = body.Length;
					using (var stream = request.GetRequestStream ())
						stream.Write (body, 0, body.Length);
				}
				HttpWebResponse response;
				try {
					response = (HttpWebResponse) request.GetResponse ();
				} catch (WebException ex) when (ex.Response is HttpWebResponse) {
					response = (HttpWebResponse) ex.Response;
				}
				using (response) {
					var buffer = new MemoryStream ();
					response.GetResponseStream ().CopyTo (buffer);
					handler?.Invoke (NSData.FromArray (buffer.ToArray ()), new NSHttpUrlResponse { Url = url, StatusCode = (int) response.StatusCode, MimeType = response.ContentType }, null);
				}
			} catch (Exception ex) when (ex is WebException || ex is IOException || ex is UriFormatException || ex is NotSupportedException) {
				handler?.Invoke (null, null, new NSError (NSError.NSUrlErrorDomain, -1004, NSDictionary.FromObjectAndKey (new NSString (ex.Message), NSError.LocalizedDescriptionKey)));
			}
		}

		static string Value (NSObject value) => value is NSNumber ? value.ToString ().ToLowerInvariant () : value?.ToString () ?? "";
	}
}
