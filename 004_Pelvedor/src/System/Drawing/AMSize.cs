/*
 * Wraps a CoreGraphics CGSize in a value type that can be built from System.Drawing sizes, floats,
 * doubles or nfloats, and that converts implicitly to and from CGSize. Width and Height read and
 * write the stored size as Single, while WidthNF and HeightNF keep the native nfloat precision.
 * Equality and hashing defer to the wrapped CGSize, and Constrained clips only the non-negative
 * sides to a maximum.
 */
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
	/// Makes the debugger show the wrapped CGSize instead of the struct's fields.
	/// </summary>
	[System.Diagnostics.DebuggerDisplay("{_size}")]
	public struct AMSize
	{
		CGSize _size;

		internal nfloat WidthNF { [MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _size.Width;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_size.Width = value;
			} }

		internal nfloat HeightNF { [MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _size.Height;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_size.Height = value;
			} }

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public AMSize(Size size)
		{
			_size = new CGSize(size.Width, size.Height);
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public AMSize(SizeF size)
		{
			_size = new CGSize(size.Width, size.Height);
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public AMSize(CGSize size)
		{
			_size = size;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public AMSize(AMSize size)
		{
			_size = size._size;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public AMSize(Single width, Single height)
		{
			_size = new CGSize(width, height);
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public AMSize(nfloat width, nfloat height)
		{
			_size = new CGSize(width, height);
		}

		/// <summary>
		/// Narrows each side to Single before building the CGSize, so a double such as 1e40 becomes
		/// float infinity.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public AMSize(Double width, Double height)
		{
			_size = new CGSize((Single)width, (Single)height);
		}

		/// <summary>
		/// Casting nfloat to Single can drop precision on 64-bit, where nfloat is a double; use
		/// HeightNF or WidthNF to keep the full value.
		/// </summary>
		internal Single Height { [MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return (Single)_size.Height;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_size.Height = value;
			} }

		internal Single Width { [MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return (Single)_size.Width;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_size.Width = value;
			} }

		/// <summary>
		/// The default struct value, with width and height both 0.
		/// </summary>
		public static readonly AMSize Empty;

		/// <summary>
		/// Each known side is clipped to the given room; a negative side (fill or wrap) stays as it is.
		/// </summary>
		public AMSize Constrained(CGSize max)
		{
			// Example: a size of (200, -1) with max (100, 50) gives width 100 and keeps height -1;
			// a width of 80 would stay 80.
			var w = _size.Width < 0 ? _size.Width : (nfloat)Math.Min((double)_size.Width, (double)max.Width);
			var h = _size.Height < 0 ? _size.Height : (nfloat)Math.Min((double)_size.Height, (double)max.Height);
			return new AMSize(w, h);
		}

		public static implicit operator CGSize(AMSize size)
		{
			return size._size;
		}

		public static implicit operator AMSize(CGSize size)
		{
			return new AMSize(size);
		}

		/// <summary>
		/// Compares the wrapped CGSize fields exactly, with no tolerance, so widths of 1 and 1.001
		/// are unequal.
		/// </summary>
		public static bool operator ==(AMSize a, AMSize b)
		{
			return a._size == b._size;
		}

		public static bool operator !=(AMSize a, AMSize b)
		{
			return a._size != b._size;
		}

		public override bool Equals(object obj)
		{
			return obj is AMSize && ((AMSize)obj)._size == _size;
		}

		/// <summary>
		/// Hashes the wrapped CGSize, so two sizes that are equal under == or Equals also share a
		/// hash code.
		/// </summary>
		public override int GetHashCode()
		{
			return _size.GetHashCode();
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		static AMSize()
		{
		}
	}
}
