// Stand-in of the iOS SDK: the HTTP method of a Twitter request.
namespace Twitter
{
	public enum TWRequestMethod
	{
		Get,
		Post,
		Delete
	}
}
