// Stand-in of the iOS SDK: the HTTP method of a social request.
namespace Social
{
	public enum SLRequestMethod
	{
		Get,
		Post,
		Delete,
		Put
	}
}
