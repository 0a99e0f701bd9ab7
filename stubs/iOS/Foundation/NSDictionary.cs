// Stand-in of the iOS SDK: a dictionary of objects; keys compare by value (strings, numbers).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Foundation
{
	public class NSDictionary : NSObject, IDictionary<NSObject, NSObject>
	{
		protected readonly Dictionary<NSObject, NSObject> items = new Dictionary<NSObject, NSObject> ();

		public NSDictionary () { }

		public NSDictionary (NSObject first, NSObject second, params NSObject [] args)
		{
			items [first] = second;
			for (int i = 0; i + 1 < args.Length; i += 2)
				items [args [i]] = args [i + 1];
		}

		public NSDictionary (object first, object second, params object [] args) : this (FromObject (first), FromObject (second), args.Select (FromObject).ToArray ()) { }

		public NSDictionary (NSDictionary other)
		{
			if (other != null)
				foreach (var kv in other.items)
					items [kv.Key] = kv.Value;
		}

		public static NSDictionary FromObjectAndKey (NSObject obj, NSObject key) => FromObjectsAndKeys (new [] { obj }, new [] { key });

		public static NSDictionary FromObjectsAndKeys (NSObject [] objects, NSObject [] keys)
		{
			if (objects == null || keys == null || objects.Length != keys.Length)
				throw new ArgumentException ("objects and keys must be arrays of the same length");
			var d = new NSDictionary ();
			for (int i = 0; i < keys.Length; i++)
				d.items [keys [i]] = objects [i];
			return d;
		}

		public static NSDictionary FromObjectsAndKeys (object [] objects, object [] keys) =>
			FromObjectsAndKeys (objects?.Select (FromObject).ToArray (), keys?.Select (FromObject).ToArray ());

		public static NSDictionary FromObjectsAndKeys (NSObject [] objects, NSObject [] keys, nint count) =>
			FromObjectsAndKeys (objects.Take ((int) count).ToArray (), keys.Take ((int) count).ToArray ());

		public virtual nuint Count => (nuint) items.Count;
		public virtual NSObject [] Keys => items.Keys.ToArray ();
		public virtual NSObject [] Values => items.Values.ToArray ();

		public virtual NSObject ObjectForKey (NSObject key) => key != null && items.TryGetValue (key, out var v) ? v : null;
		public virtual NSObject ValueForKey (NSString key) => ObjectForKey (key);
		public virtual bool ContainsKey (NSObject key) => key != null && items.ContainsKey (key);
		public bool TryGetValue (NSObject key, out NSObject value)
		{
			value = ObjectForKey (key);
			return value != null;
		}

		public virtual NSObject this [NSObject key] {
			get => ObjectForKey (key);
			set => throw new NotSupportedException ("NSDictionary is immutable");
		}

		public virtual NSObject this [NSString key] {
			get => ObjectForKey (key);
			set => this [(NSObject) key] = value;
		}

		public virtual NSObject this [string key] {
			get => ObjectForKey (new NSString (key));
			set => this [(NSObject) new NSString (key)] = value;
		}

		public IEnumerator<KeyValuePair<NSObject, NSObject>> GetEnumerator () => items.GetEnumerator ();
		IEnumerator IEnumerable.GetEnumerator () => items.GetEnumerator ();

		ICollection<NSObject> IDictionary<NSObject, NSObject>.Keys => items.Keys;
		ICollection<NSObject> IDictionary<NSObject, NSObject>.Values => items.Values;
		int ICollection<KeyValuePair<NSObject, NSObject>>.Count => items.Count;
		bool ICollection<KeyValuePair<NSObject, NSObject>>.IsReadOnly => !(this is NSMutableDictionary);
		void IDictionary<NSObject, NSObject>.Add (NSObject key, NSObject value) => this [key] = value;
		bool IDictionary<NSObject, NSObject>.Remove (NSObject key) => this is NSMutableDictionary && items.Remove (key);
		void ICollection<KeyValuePair<NSObject, NSObject>>.Add (KeyValuePair<NSObject, NSObject> item) => this [item.Key] = item.Value;
		void ICollection<KeyValuePair<NSObject, NSObject>>.Clear () { if (this is NSMutableDictionary) items.Clear (); }
		bool ICollection<KeyValuePair<NSObject, NSObject>>.Contains (KeyValuePair<NSObject, NSObject> item) => ((ICollection<KeyValuePair<NSObject, NSObject>>) items).Contains (item);
		void ICollection<KeyValuePair<NSObject, NSObject>>.CopyTo (KeyValuePair<NSObject, NSObject> [] array, int arrayIndex) => ((ICollection<KeyValuePair<NSObject, NSObject>>) items).CopyTo (array, arrayIndex);
		bool ICollection<KeyValuePair<NSObject, NSObject>>.Remove (KeyValuePair<NSObject, NSObject> item) => this is NSMutableDictionary && ((ICollection<KeyValuePair<NSObject, NSObject>>) items).Remove (item);

		public override string ToString () => "{" + string.Join ("; ", items.Select (kv => kv.Key + " = " + kv.Value)) + "}";

		/// <summary>Key-value coding: sets the entry of the key (a null value removes it).</summary>
		public virtual void SetValueForKey (NSObject value, NSString key)
		{
			if (key == null)
				throw new ArgumentNullException (nameof (key));
			if (value == null)
				items.Remove (key);
			else
				items [key] = value;
		}
	}

	public class NSMutableDictionary : NSDictionary
	{
		public NSMutableDictionary () { }
		public NSMutableDictionary (NSDictionary other) : base (other) { }

		public static new NSMutableDictionary FromObjectsAndKeys (NSObject [] objects, NSObject [] keys) => new NSMutableDictionary (NSDictionary.FromObjectsAndKeys (objects, keys));
		public static new NSMutableDictionary FromObjectsAndKeys (object [] objects, object [] keys) => new NSMutableDictionary (NSDictionary.FromObjectsAndKeys (objects, keys));

		public override NSObject this [NSObject key] {
			get => ObjectForKey (key);
			set => SetValueForKey (value, key);
		}

		public void Add (NSObject key, NSObject value) => items [key] = value;
		public void SetValueForKey (NSObject value, NSObject key)
		{
			if (key == null)
				throw new ArgumentNullException (nameof (key));
			if (value == null)
				items.Remove (key);
			else
				items [key] = value;
		}
		public void LowlevelSetObject (NSObject obj, IntPtr key) { }
		public bool Remove (NSObject key) => key != null && items.Remove (key);
		public void RemoveObjectForKey (NSObject key) => Remove (key);
		public void RemoveAllObjects () => items.Clear ();
		public void Clear () => items.Clear ();
	}
}
