// Stand-in of the iOS SDK: the user defaults, kept in memory for the run.
using System;
using System.Collections.Generic;

namespace Foundation
{
	public class NSUserDefaults : NSObject
	{
		readonly Dictionary<string, object> values = new Dictionary<string, object> ();

		public static NSUserDefaults StandardUserDefaults { get; } = new NSUserDefaults ();

		T Get<T> (string key, T fallback)
		{
			lock (values)
				return key != null && values.TryGetValue (key, out var v) && v is T t ? t : fallback;
		}

		void Set (string key, object value)
		{
			lock (values) {
				if (value == null)
					values.Remove (key);
				else
					values [key] = value;
			}
		}

		public string StringForKey (string key) => Get<object> (key, null)?.ToString ();
		public bool BoolForKey (string key) => Get (key, false);
		public nint IntForKey (string key) => Get<nint> (key, 0);
		public float FloatForKey (string key) => Get (key, 0f);
		public double DoubleForKey (string key) => Get (key, 0d);
		public NSObject ValueForKey (NSString key) => NSObject.FromObject (Get<object> (key, null));
		public NSObject this [string key] {
			get => NSObject.FromObject (Get<object> (key, null));
			set => Set (key, value);
		}

		public void SetString (string value, string defaultName) => Set (defaultName, value);
		public void SetBool (bool value, string defaultName) => Set (defaultName, value);
		public void SetInt (nint value, string defaultName) => Set (defaultName, value);
		public void SetFloat (float value, string defaultName) => Set (defaultName, value);
		public void SetDouble (double value, string defaultName) => Set (defaultName, value);
		public void SetValueForKey (NSObject value, NSString key) => Set (key, value);
		public void RemoveObject (string defaultName) => Set (defaultName, null);
		public bool Synchronize () => true;
	}
}
