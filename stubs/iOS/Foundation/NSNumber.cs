// Stand-in of the iOS SDK: a boxed number; numbers compare by value.
using System;
using System.Globalization;

namespace Foundation
{
	public class NSNumber : NSValue, IComparable<NSNumber>
	{
		readonly object value;

		NSNumber (object value) { this.value = value; }

		public NSNumber (int value) : this ((object) value) { }
		public NSNumber (long value) : this ((object) value) { }
		public NSNumber (float value) : this ((object) value) { }
		public NSNumber (double value) : this ((object) value) { }
		public NSNumber (bool value) : this ((object) value) { }
		public NSNumber (nfloat value) : this ((object) (double) value) { }

		public static NSNumber FromInt32 (int value) => new NSNumber (value);
		public static NSNumber FromInt64 (long value) => new NSNumber (value);
		public static NSNumber FromNInt (nint value) => new NSNumber (value);
		public static NSNumber FromFloat (float value) => new NSNumber (value);
		public static NSNumber FromDouble (double value) => new NSNumber (value);
		public static NSNumber FromNFloat (nfloat value) => new NSNumber (value);
		public static NSNumber FromBoolean (bool value) => new NSNumber (value);

		public int Int32Value => Convert.ToInt32 (value);
		public long Int64Value => Convert.ToInt64 (value);
		public nint NIntValue => (nint) Convert.ToInt64 (value);
		public float FloatValue => Convert.ToSingle (value);
		public double DoubleValue => Convert.ToDouble (value);
		public nfloat NFloatValue => (nfloat) Convert.ToDouble (value);
		public bool BoolValue => Convert.ToBoolean (value);
		public string StringValue => Convert.ToString (value, CultureInfo.InvariantCulture);

		public static implicit operator NSNumber (int value) => new NSNumber (value);
		public static implicit operator NSNumber (long value) => new NSNumber (value);
		public static implicit operator NSNumber (float value) => new NSNumber (value);
		public static implicit operator NSNumber (double value) => new NSNumber (value);
		public static implicit operator NSNumber (bool value) => new NSNumber (value);
		public static explicit operator int (NSNumber n) => n.Int32Value;
		public static explicit operator double (NSNumber n) => n.DoubleValue;
		public static explicit operator bool (NSNumber n) => n.BoolValue;

		public int CompareTo (NSNumber other) => other == null ? 1 : DoubleValue.CompareTo (other.DoubleValue);
		public override bool Equals (object obj) => obj is NSNumber n && (value is bool || n.value is bool ? value.Equals (n.value) : DoubleValue == n.DoubleValue);
		public override int GetHashCode () => value is bool ? value.GetHashCode () : DoubleValue.GetHashCode ();
		public override string ToString () => StringValue;
	}
}
