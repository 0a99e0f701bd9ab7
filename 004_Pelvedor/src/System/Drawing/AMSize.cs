using System;
using UIKit;
using System.Runtime.CompilerServices;
using ObjCRuntime;
using System.Drawing;
using Foundation;
using CoreGraphics;

namespace System.Drawing
{
	/// <summary>
	/// The debugger shows the _size field instead of listing the struct's members.
	/// </summary>
	[System.Diagnostics.DebuggerDisplay("{_size}")]
	public struct AMSize
	{
		/// <summary>
		/// WidthNF and HeightNF use nfloat, which is 32 or 64 bits wide depending on the platform,
		/// while Width and Height use Single.
		/// </summary>
		internal nfloat WidthNF { [MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			} }

		internal nfloat HeightNF { [MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			} }

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public AMSize(Size size)
		{
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public AMSize(SizeF size)
		{
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public AMSize(CGSize size)
		{
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public AMSize(AMSize size)
		{
		}

		/// <summary>
		/// Overloads accept Size, SizeF, CGSize, another AMSize, and width and height pairs of
		/// Single, nfloat or Double.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public AMSize(Single width, Single height)
		{
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public AMSize(nfloat width, nfloat height)
		{
		}

		/// <summary>
		/// A Double narrowed to Single loses precision, e.g. 0.1 becomes about 0.100000001.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public AMSize(Double width, Double height)
		{
		}

		internal Single Height { [MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			} }

		internal Single Width { [MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			} }

		/// <summary>
		/// The static constructor runs once, before the first use of the type.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		static AMSize()
		{
		}
	}
}
