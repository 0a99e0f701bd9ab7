// Stand-in of the iOS SDK: NMath, System.Math over nfloat.
namespace System
{
	public static class NMath
	{
		public const double PI = Math.PI;
		public const double E = Math.E;

		public static nfloat Min (nfloat a, nfloat b) => a < b ? a : b;
		public static nfloat Max (nfloat a, nfloat b) => a > b ? a : b;
		public static nfloat Abs (nfloat a) => (nfloat) Math.Abs ((double) a);
		public static nfloat Floor (nfloat a) => (nfloat) Math.Floor ((double) a);
		public static nfloat Ceiling (nfloat a) => (nfloat) Math.Ceiling ((double) a);
		public static nfloat Round (nfloat a) => (nfloat) Math.Round ((double) a);
		public static nfloat Sqrt (nfloat a) => (nfloat) Math.Sqrt (a);
		public static nfloat Pow (nfloat a, nfloat b) => (nfloat) Math.Pow (a, b);
		public static nfloat Sin (nfloat a) => (nfloat) Math.Sin (a);
		public static nfloat Cos (nfloat a) => (nfloat) Math.Cos (a);
		public static nfloat Atan2 (nfloat y, nfloat x) => (nfloat) Math.Atan2 (y, x);
	}
}
