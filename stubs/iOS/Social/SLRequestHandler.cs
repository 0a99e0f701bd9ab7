// Stand-in of the iOS SDK: the handler of a social request's answer.
using Foundation;

namespace Social
{
	public delegate void SLRequestHandler (NSData responseData, NSHttpUrlResponse urlResponse, NSError error);
}
