// Stand-in of the iOS SDK: the runtime answers as on a device.
namespace ObjCRuntime
{
	public enum Arch
	{
		DEVICE,
		SIMULATOR
	}

	public static class Runtime
	{
		public static Arch Arch => Arch.DEVICE;
	}
}
