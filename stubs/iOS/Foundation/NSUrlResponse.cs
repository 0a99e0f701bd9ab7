// Stand-in of the iOS SDK: the metadata of a URL load's response.
namespace Foundation
{
	public class NSUrlResponse : NSObject
	{
		public NSUrl Url { get; set; }
		public string MimeType { get; set; }
	}
}
