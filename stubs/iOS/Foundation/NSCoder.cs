// Stand-in of the iOS SDK: an archiver; nothing is archived here.
namespace Foundation
{
	public class NSCoder : NSObject
	{
	}
}
