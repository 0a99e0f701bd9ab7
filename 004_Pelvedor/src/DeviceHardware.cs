/*
 * Binds the libSystem sysctlbyname call, which reads a kernel value by name, to the "hw.machine"
 * key for the hardware model. Properties expose the device version and whether the device is an
 * iPad or an iPad mini, next to a table of hardware identifiers.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Pelvedor
{
	class DeviceHardware
	{
		/// <summary>
		/// In the C API a zero output pointer makes the call store only the needed size through
		/// oldLen. The caller therefore asks once for the length and once for the value, and 0
		/// means success.
		/// </summary>
		[MethodImpl (MethodImplOptions.NoInlining)]
		[DllImport("/usr/lib/libSystem.dylib", EntryPoint="sysctlbyname")]
		internal static extern int sysctlbyname([MarshalAs (UnmanagedType.LPStr)] string property, IntPtr output, IntPtr oldLen, IntPtr newp, uint newlen);
		
		private const string HardwareProperty = "hw.machine";
		internal static string DeviceVersion { [MethodImpl (MethodImplOptions.NoInlining)] get ; }
		internal static bool IsiPad { [MethodImpl (MethodImplOptions.NoInlining)] get ; }
		internal static bool IsiPadMini { [MethodImpl (MethodImplOptions.NoInlining)] get ; }
		private static readonly Dictionary<string, string> HardwareIdentifiers;
	}
}
