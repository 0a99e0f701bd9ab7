// Stand-in of the iOS SDK: an object with a native handle (none here).
namespace ObjCRuntime
{
	public interface INativeObject
	{
		System.IntPtr Handle { get; }
	}
}
