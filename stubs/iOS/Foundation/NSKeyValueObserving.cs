// Stand-in of the iOS SDK: the options and change record of key-value observing; the stand-in's objects report no changes.
using System;

namespace Foundation
{
	[Flags]
	public enum NSKeyValueObservingOptions : ulong
	{
		New = 1,
		Old = 2,
		OldNew = 3,
		Initial = 4,
		Prior = 8
	}

	public class NSObservedChange
	{
		public NSObservedChange (NSObject newValue, NSObject oldValue)
		{
			NewValue = newValue;
			OldValue = oldValue;
		}

		public NSObject NewValue { get; }
		public NSObject OldValue { get; }
	}
}
