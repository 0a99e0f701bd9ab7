// Stand-in of XTarge.Math.Random (random picks of the XTarge helper library): only the members the
// project's code calls, drawing from System.Random.
using System;
using System.Collections.Generic;

namespace XTarge.Math
{
	/// <summary>
	/// Random picks: one of two values or of a list, a whole number or a value in a range.
	/// </summary>
	public static class Random
	{
		static readonly System.Random random = new System.Random();

		/// <summary>
		/// One of the two values, each as likely.
		/// </summary>
		public static T SelectOne<T>(T first, T second)
		{
			lock (random)
				return random.Next(2) == 0 ? first : second;
		}

		/// <summary>
		/// One item of the list, each as likely; the default of T for an empty list.
		/// </summary>
		public static T SelectOne<T>(IList<T> items)
		{
			if (items == null || items.Count == 0)
				return default(T);
			lock (random)
				return items[random.Next(items.Count)];
		}

		/// <summary>
		/// A whole number from min up to, not including, max.
		/// </summary>
		public static int Integer(int min, int max)
		{
			lock (random)
				return random.Next(min, max);
		}

		/// <summary>
		/// A value from min up to max.
		/// </summary>
		public static nfloat InRange(nfloat min, nfloat max)
		{
			lock (random)
				return min + (nfloat)random.NextDouble() * (max - min);
		}
	}
}
