/*
 * Delphi variant type codes; First and Last alias Empty and Char, and the Array flag combines with
 * an element type that TypeMask recovers.
 */
using System;

namespace MitaDex
{
	/// <summary>
	/// Represents the Delphi Runtime Library variant type.
	/// </summary>
	internal enum DelphiVarType
	{
		Empty = 0x0,
		Null = 0x1,
		SmallInt = 0x2,
		Integer = 0x3,
		Single = 0x4,
		Double = 0x5,
		Currency = 0x6,
		Date = 0x7,
		String = 0x8,
		Error = 0xA,
		Boolean = 0xB,
		Object = 0xC,
		Decimal = 0xE,
		ShortInt = 0x10,
		Byte = 0x11,
		Word = 0x12,
		LongWord = 0x13,
		Int64 = 0x14,
		UInt64 = 0x15,
		Char = 0x16,
		Guid = 0x17,
		First = Empty,
		Last = Char,
		DateTimeOffset = 0x21,

		/// <summary>
		/// Example: Array | Integer is 0x2003, and 0x2003 &amp; TypeMask gives 0x3, which is
		/// Integer.
		/// </summary>
		Array = 0x2000,
		TypeMask = 0xFFF,

		Undefined = -1
	}
}
