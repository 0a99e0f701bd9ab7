// Stand-in of the iOS SDK: a request to the Twitter API on behalf of a device account, performed
// for real over HTTP as Social's SLRequest is.
using System.Threading.Tasks;
using Accounts;
using Foundation;
using Social;

namespace Twitter
{
	public class TWRequest : NSObject
	{
		public TWRequest (NSUrl url, NSDictionary parameters, TWRequestMethod requestMethod)
		{
			Url = url;
			Parameters = parameters;
			RequestMethod = requestMethod;
		}

		public NSUrl Url { get; }
		public NSDictionary Parameters { get; }
		public TWRequestMethod RequestMethod { get; }
		public ACAccount Account { get; set; }

		public void PerformRequest (SLRequestHandler handler)
		{
			Task.Run (() => SLRequest.Perform (Url, RequestMethod.ToString ().ToUpperInvariant (), Parameters, Account, handler));
		}
	}
}
