// Stand-in of the iOS SDK: the user defaults, kept from one start to the next in one file of the app's data folder
// (Preferences/UserDefaults.xml in its documents folder, beside the EventKit stand-in's Calendar/Events.xml): read
// the first time StandardUserDefaults is used, written again each time a value changes. Without the file the
// defaults start empty.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace Foundation
{
	public class NSUserDefaults : NSObject
	{
		readonly Dictionary<string, object> values = new Dictionary<string, object> ();
		readonly string file;

		NSUserDefaults (string file)
		{
			this.file = file;
			if (File.Exists (file))
				foreach (var value in XDocument.Load (file).Root.Elements ())
					values [(string) value.Attribute ("Key")] = Read (value);
		}

		public static NSUserDefaults StandardUserDefaults { get; } = new NSUserDefaults (Path.Combine (Environment.GetFolderPath (Environment.SpecialFolder.Personal), "Preferences", "UserDefaults.xml"));

		// A value is kept as an element named after its kind; XElement's own conversions write and read it.
		static object Read (XElement value)
		{
			switch (value.Name.LocalName) {
			case "Bool": return (bool) value;
			case "Int": return (nint) (long) value;
			case "Float": return (float) value;
			case "Double": return (double) value;
			default: return value.Value;
			}
		}

		static XElement Write (string key, object value)
		{
			switch (value) {
			case bool _: return new XElement ("Bool", new XAttribute ("Key", key), value);
			case nint i: return new XElement ("Int", new XAttribute ("Key", key), (long) i);
			case float _: return new XElement ("Float", new XAttribute ("Key", key), value);
			case double _: return new XElement ("Double", new XAttribute ("Key", key), value);
			default: return new XElement ("String", new XAttribute ("Key", key), value.ToString ());
			}
		}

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
				Directory.CreateDirectory (Path.GetDirectoryName (file));
				new XDocument (new XElement ("UserDefaults", values.Select (v => Write (v.Key, v.Value)))).Save (file);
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
