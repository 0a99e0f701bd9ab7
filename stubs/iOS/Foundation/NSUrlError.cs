// Stand-in of the iOS SDK: the codes of the NSURLErrorDomain that the project names.
namespace Foundation
{
	public enum NSUrlError
	{
		NoPermissionsToReadFile = -1102
	}
}
