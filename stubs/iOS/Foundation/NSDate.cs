// Stand-in of the iOS SDK: a point in time, seconds since 2001-01-01 UTC.
using System;

namespace Foundation
{
	public class NSDate : NSObject, IComparable<NSDate>
	{
		static readonly DateTime reference = new DateTime (2001, 1, 1, 0, 0, 0, DateTimeKind.Utc);

		NSDate (double seconds) { SecondsSinceReferenceDate = seconds; }

		public static NSDate Now => FromDateTime (DateTime.UtcNow);
		public static NSDate DistantFuture => new NSDate (63113904000);
		public static NSDate DistantPast => new NSDate (-63114076800);
		public static NSDate FromTimeIntervalSinceNow (double secs) => new NSDate (Now.SecondsSinceReferenceDate + secs);
		public static NSDate FromTimeIntervalSinceReferenceDate (double secs) => new NSDate (secs);
		public static NSDate FromTimeIntervalSince1970 (double secs) => FromDateTime (new DateTime (1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds (secs));

		public double SecondsSinceReferenceDate { get; }
		public double SecondsSince1970 => (ToDateTime () - new DateTime (1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
		public double GetSecondsSince (NSDate other) => SecondsSinceReferenceDate - other.SecondsSinceReferenceDate;
		public NSDate AddSeconds (double seconds) => new NSDate (SecondsSinceReferenceDate + seconds);

		static NSDate FromDateTime (DateTime d) => new NSDate ((d.ToUniversalTime () - reference).TotalSeconds);
		DateTime ToDateTime () => reference.AddSeconds (SecondsSinceReferenceDate);

		public static explicit operator NSDate (DateTime d) => FromDateTime (d.Kind == DateTimeKind.Unspecified ? DateTime.SpecifyKind (d, DateTimeKind.Local) : d);
		public static explicit operator DateTime (NSDate d) => d.ToDateTime ();

		public int CompareTo (NSDate other) => other == null ? 1 : SecondsSinceReferenceDate.CompareTo (other.SecondsSinceReferenceDate);
		public override bool Equals (object obj) => obj is NSDate d && d.SecondsSinceReferenceDate == SecondsSinceReferenceDate;
		public override int GetHashCode () => SecondsSinceReferenceDate.GetHashCode ();
		public override string ToString () => ToDateTime ().ToString ("yyyy-MM-dd HH:mm:ss +0000");
	}
}
