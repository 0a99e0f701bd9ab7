using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Pelvedor
{
	/// <summary>
	/// Conversions the Twitter lists use on values and names.
	/// </summary>
	internal static class TwitterListExtensions
	{
		/// <summary>
		/// The name with its first letter in lower case.
		/// </summary>
		internal static string UnCappedString (this string value)
		{
			return string.IsNullOrEmpty (value) ? value : char.ToLowerInvariant (value [0]) + value.Substring (1);
		}

		/// <summary>
		/// The address followed by the parts.
		/// </summary>
		internal static string ByConcatinationOfArray (this string value, string [] parts)
		{
			return value + string.Concat (parts);
		}

		/// <summary>
		/// Adds the value unless the list has it.
		/// </summary>
		internal static void AddUnique<T> (this List<T> list, T value)
		{
			if (!list.Contains (value))
				list.Add (value);
		}

		/// <summary>
		/// Slants the layer horizontally by the factor.
		/// </summary>
		internal static void Skew (this CoreAnimation.CALayer layer, float factor)
		{
			var transform = CoreGraphics.CGAffineTransform.MakeIdentity ();
			transform.xy = factor;
			layer.AffineTransform = transform;
		}
	}
}
