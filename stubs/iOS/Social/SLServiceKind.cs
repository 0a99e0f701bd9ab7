// Stand-in of the iOS SDK: the social services a request or composer is for.
namespace Social
{
	public enum SLServiceKind
	{
		Facebook,
		Twitter,
		SinaWeibo,
		TencentWeibo,
		LinkedIn
	}
}
