// Stand-in of the iOS SDK: a rational time value.
using System;

namespace CoreMedia
{
	public struct CMTime
	{
		public long Value;
		public int TimeScale;

		public CMTime (long value, int timescale) { Value = value; TimeScale = timescale; }

		public static readonly CMTime Zero = new CMTime (0, 1);
		public static readonly CMTime Invalid = new CMTime (0, 0);
		public static readonly CMTime Indefinite = new CMTime (0, 1) { indefinite = true };

		bool indefinite;

		public bool IsIndefinite => indefinite;

		public static CMTime FromSeconds (double seconds, int preferredTimeScale) => new CMTime ((long) Math.Round (seconds * preferredTimeScale), preferredTimeScale);

		public bool IsInvalid => TimeScale == 0;
		public double Seconds => TimeScale == 0 || indefinite ? double.NaN : (double) Value / TimeScale;
	}
}
