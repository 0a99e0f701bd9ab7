// Stand-in of the iOS SDK: an autorelease pool; there is nothing to release here.
namespace Foundation
{
	public class NSAutoreleasePool : NSObject
	{
	}
}
