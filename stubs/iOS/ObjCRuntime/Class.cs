// Stand-in of the iOS SDK: an Objective-C class handle, here the managed type it names.
namespace ObjCRuntime
{
	public class Class : INativeObject
	{
		public Class (System.Type type) { Type = type; }
		public Class (string name) { Name = name; }

		public System.Type Type { get; }
		public string Name { get; }
		public System.IntPtr Handle => System.IntPtr.Zero;
	}
}
