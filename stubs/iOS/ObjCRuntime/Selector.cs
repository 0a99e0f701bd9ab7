// Stand-in of the iOS SDK: an Objective-C selector, kept as its name.
namespace ObjCRuntime
{
	public class Selector
	{
		public Selector (string name) { Name = name; }

		public string Name { get; }
		public System.IntPtr Handle => System.IntPtr.Zero;

		public static System.IntPtr GetHandle (string name) => System.IntPtr.Zero;
	}
}
