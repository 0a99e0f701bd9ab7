using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Reflection;

using Foundation;
using ObjCRuntime;
using UIKit;
using CoreGraphics;
using size_t = System.nint; 
using ssize_t = System.nint;
using mach_port_t = System.UInt32; 

namespace ApiDefinition {
	// used by binding projects to invoke the native objc_msgSend method for marshaled calls

	#pragma warning disable 0169

	class Messaging {
			#region Static Variables
		/// <summary>
		/// Holds the assembly that contains this class, so binding code can find types and
		/// resources that live next to these declarations.
		/// </summary>
		static internal System.Reflection.Assembly this_assembly; 
		#endregion
		
		#region Constructors
		/// <summary>
		/// Runs once, before any member of Messaging is first used, so this_assembly is set before
		/// any binding code can read it.
		/// </summary>
		static Messaging ()  {
			this_assembly = typeof(Messaging).Assembly; 
		} 
		#endregion
	
		#region Captured Static Data
		/// <summary>
		/// Every entry point below is looked up in this library by name. objc_msgSend takes any
		/// argument list, so each managed signature has to match the native method's real argument
		/// and return types exactly, or the stack and registers will be read wrongly.
		/// </summary>
		private const string LIBOBJC_DYLIB = "/usr/lib/libobjc.dylib";
		#endregion
	
		#region External Method Declarations
		// IntPtr objc_msgSend (IntPtr receiever, IntPtr selector);
		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		[DllImport (LIBOBJC_DYLIB, EntryPoint="objc_msgSend")]
        unsafe static extern public IntPtr IntPtr_objc_msgSend (IntPtr receiever, IntPtr selector);
        // IntPtr objc_msgSendSuper (IntPtr receiever, IntPtr selector);
		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		[DllImport (LIBOBJC_DYLIB, EntryPoint="objc_msgSendSuper")]
        unsafe static extern public IntPtr IntPtr_objc_msgSendSuper (IntPtr receiever, IntPtr selector);
        // IntPtr objc_msgSend (IntPtr receiever, IntPtr selector, IntPtr arg1);
		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		[DllImport (LIBOBJC_DYLIB, EntryPoint="objc_msgSend")]
        unsafe static extern public IntPtr IntPtr_objc_msgSend_IntPtr (IntPtr receiever, IntPtr selector, IntPtr arg1);
        // IntPtr objc_msgSendSuper (IntPtr receiever, IntPtr selector, IntPtr arg1);
		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		[DllImport (LIBOBJC_DYLIB, EntryPoint="objc_msgSendSuper")]
        unsafe static extern public IntPtr IntPtr_objc_msgSendSuper_IntPtr (IntPtr receiever, IntPtr selector, IntPtr arg1);
        // int objc_msgSend (IntPtr receiver, IntPtr selector);
		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		[DllImport (LIBOBJC_DYLIB, EntryPoint="objc_msgSend")]
        unsafe static extern public System.nint nint_objc_msgSend (IntPtr receiver, IntPtr selector);
        // int objc_msgSendSuper (IntPtr receiver, IntPtr selector);
		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		[DllImport (LIBOBJC_DYLIB, EntryPoint="objc_msgSendSuper")]
        unsafe static extern public System.nint nint_objc_msgSendSuper (IntPtr receiver, IntPtr selector);
        // void objc_msgSend (IntPtr receiver, IntPtr selector, int arg1);
		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		[DllImport (LIBOBJC_DYLIB, EntryPoint="objc_msgSend")]
        unsafe static extern public void void_objc_msgSend_nint (IntPtr receiver, IntPtr selector, System.nint arg1);
        // void objc_msgSendSuper (IntPtr receiver, IntPtr selector, int arg1);
		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		[DllImport (LIBOBJC_DYLIB, EntryPoint="objc_msgSendSuper")]
        unsafe static extern public void void_objc_msgSendSuper_nint (IntPtr receiver, IntPtr selector, System.nint arg1);
        // void objc_msgSend (IntPtr receiver, IntPtr selector, IntPtr arg1);
		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		[DllImport (LIBOBJC_DYLIB, EntryPoint="objc_msgSend")]
        unsafe static extern public void void_objc_msgSend_IntPtr (IntPtr receiver, IntPtr selector, IntPtr arg1);
        // void objc_msgSendSuper (IntPtr receiver, IntPtr selector, IntPtr arg1);
		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		[DllImport (LIBOBJC_DYLIB, EntryPoint="objc_msgSendSuper")]
        unsafe static extern public void void_objc_msgSendSuper_IntPtr (IntPtr receiver, IntPtr selector, IntPtr arg1);
        // void objc_msgSend (IntPtr receiver, IntPtr selector);
		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		[DllImport (LIBOBJC_DYLIB, EntryPoint="objc_msgSend")]
        unsafe static extern public void void_objc_msgSend (IntPtr receiver, IntPtr selector);
        // void objc_msgSendSuper (IntPtr receiver, IntPtr selector);
		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		[DllImport (LIBOBJC_DYLIB, EntryPoint="objc_msgSendSuper")]
        unsafe static extern public void void_objc_msgSendSuper (IntPtr receiver, IntPtr selector);
        // bool objc_msgSend (IntPtr receiver, IntPtr selector);
		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		[DllImport (LIBOBJC_DYLIB, EntryPoint="objc_msgSend")]
		[return: MarshalAs (UnmanagedType.I1)]
        unsafe static extern public bool bool_objc_msgSend (IntPtr receiver, IntPtr selector);
        // bool objc_msgSendSuper (IntPtr receiver, IntPtr selector);
		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		[DllImport (LIBOBJC_DYLIB, EntryPoint="objc_msgSendSuper")]
		[return: MarshalAs (UnmanagedType.I1)]
        unsafe static extern public bool bool_objc_msgSendSuper (IntPtr receiver, IntPtr selector);
        // void objc_msgSend (IntPtr receiver, IntPtr selector, bool arg1);
		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		[DllImport (LIBOBJC_DYLIB, EntryPoint="objc_msgSend")]
        unsafe static extern public void void_objc_msgSend_bool (IntPtr receiver, IntPtr selector, [MarshalAs (UnmanagedType.I1)] bool arg1);
        // void objc_msgSendSuper (IntPtr receiver, IntPtr selector, bool arg1);
		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		[DllImport (LIBOBJC_DYLIB, EntryPoint="objc_msgSendSuper")]
        unsafe static extern public void void_objc_msgSendSuper_bool (IntPtr receiver, IntPtr selector, [MarshalAs (UnmanagedType.I1)] bool arg1);
        // IntPtr objc_msgSend (IntPtr receiver, IntPtr selector, CGRect arg1, int arg2);
		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		[DllImport (LIBOBJC_DYLIB, EntryPoint="objc_msgSend")]
        unsafe static extern public IntPtr IntPtr_objc_msgSend_CGRect_nint (IntPtr receiver, IntPtr selector, CGRect arg1, System.nint arg2);
        // IntPtr objc_msgSendSuper (IntPtr receiver, IntPtr selector, CGRect arg1, int arg2);
		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		[DllImport (LIBOBJC_DYLIB, EntryPoint="objc_msgSendSuper")]
        unsafe static extern public IntPtr IntPtr_objc_msgSendSuper_CGRect_nint (IntPtr receiver, IntPtr selector, CGRect arg1, System.nint arg2);
        // void objc_msgSend (IntPtr receiver, IntPtr selector, int arg1, bool arg2);
		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		[DllImport (LIBOBJC_DYLIB, EntryPoint="objc_msgSend")]
        unsafe static extern public void void_objc_msgSend_nint_bool (IntPtr receiver, IntPtr selector, System.nint arg1, [MarshalAs (UnmanagedType.I1)] bool arg2);
        // void objc_msgSendSuper (IntPtr receiver, IntPtr selector, int arg1, bool arg2);
		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		[DllImport (LIBOBJC_DYLIB, EntryPoint="objc_msgSendSuper")]
        unsafe static extern public void void_objc_msgSendSuper_nint_bool (IntPtr receiver, IntPtr selector, System.nint arg1, [MarshalAs (UnmanagedType.I1)] bool arg2);
        // int objc_msgSend (IntPtr receiver, IntPtr selector, IntPtr arg1);
		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		[DllImport (LIBOBJC_DYLIB, EntryPoint="objc_msgSend")]
        unsafe static extern public System.nint nint_objc_msgSend_IntPtr (IntPtr receiver, IntPtr selector, IntPtr arg1);
        // int objc_msgSendSuper (IntPtr receiver, IntPtr selector, IntPtr arg1);
		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		[DllImport (LIBOBJC_DYLIB, EntryPoint="objc_msgSendSuper")]
        unsafe static extern public System.nint nint_objc_msgSendSuper_IntPtr (IntPtr receiver, IntPtr selector, IntPtr arg1);
        // IntPtr objc_msgSend (IntPtr receiver, IntPtr selector, IntPtr arg1, int arg2);
		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		[DllImport (LIBOBJC_DYLIB, EntryPoint="objc_msgSend")]
        unsafe static extern public IntPtr IntPtr_objc_msgSend_IntPtr_nint (IntPtr receiver, IntPtr selector, IntPtr arg1, System.nint arg2);
        // IntPtr objc_msgSendSuper (IntPtr receiver, IntPtr selector, IntPtr arg1, int arg2);
		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		[DllImport (LIBOBJC_DYLIB, EntryPoint="objc_msgSendSuper")]
        unsafe static extern public IntPtr IntPtr_objc_msgSendSuper_IntPtr_nint (IntPtr receiver, IntPtr selector, IntPtr arg1, System.nint arg2);
        // void objc_msgSend (IntPtr receiver, IntPtr selector, IntPtr arg1, int arg2);
		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		[DllImport (LIBOBJC_DYLIB, EntryPoint="objc_msgSend")]
        unsafe static extern public void void_objc_msgSend_IntPtr_nint (IntPtr receiver, IntPtr selector, IntPtr arg1, System.nint arg2);
        // void objc_msgSendSuper (IntPtr receiver, IntPtr selector, IntPtr arg1, int arg2);
		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		[DllImport (LIBOBJC_DYLIB, EntryPoint="objc_msgSendSuper")]
        unsafe static extern public void void_objc_msgSendSuper_IntPtr_nint (IntPtr receiver, IntPtr selector, IntPtr arg1, System.nint arg2);
        // void objc_msgSend (IntPtr receiver, IntPtr selector, IntPtr arg1, int arg2, nfloat arg3);
		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		[DllImport (LIBOBJC_DYLIB, EntryPoint="objc_msgSend")]
        unsafe static extern public void void_objc_msgSend_IntPtr_nint_nfloat (IntPtr receiver, IntPtr selector, IntPtr arg1, System.nint arg2, nfloat arg3);
        // void objc_msgSendSuper (IntPtr receiver, IntPtr selector, IntPtr arg1, int arg2, nfloat arg3);
		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		[DllImport (LIBOBJC_DYLIB, EntryPoint="objc_msgSendSuper")]
        unsafe static extern public void void_objc_msgSendSuper_IntPtr_nint_nfloat (IntPtr receiver, IntPtr selector, IntPtr arg1, System.nint arg2, nfloat arg3);
		#endregion
	}
}
