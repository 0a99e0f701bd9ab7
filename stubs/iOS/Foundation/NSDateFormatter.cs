// Stand-in of the iOS SDK: writes a date in the local time by a Unicode date pattern (the letters the callers use).
using System;
using System.Globalization;

namespace Foundation
{
	public class NSDateFormatter : NSObject
	{
		public NSDateFormatter () { }

		public virtual string DateFormat { get; set; }

		public virtual string ToString (NSDate date)
		{
			if (date == null)
				return null;
			// Unicode's "a" (AM/PM) is .NET's "tt"; the other letters used mean the same in both.
			var pattern = (DateFormat ?? "").Replace ("a", "tt");
			return ((DateTime) date).ToLocalTime ().ToString (pattern, CultureInfo.InvariantCulture);
		}
	}
}
