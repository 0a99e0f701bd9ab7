// Stand-in of the iOS SDK: the user defaults, kept from one start to the next in one file of the app's data folder
// (Preferences/UserDefaults.xml in its documents folder, beside the EventKit stand-in's Calendar/Events.xml): read
// the first time StandardUserDefaults is used, written again each time a value changes. Without the file the
// defaults start empty.
using System;
using System.Collections.Generic;
using System.Globalization;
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
					values [(string) value.Attribute ("Key")] = Read (value.Name.LocalName, value.Value);
		}

		/// <summary>The file in the app's data folder that keeps the defaults.</summary>
		public static string DefaultsFile => Path.Combine (Environment.GetFolderPath (Environment.SpecialFolder.Personal), "Preferences", "UserDefaults.xml");

		public static NSUserDefaults StandardUserDefaults { get; } = new NSUserDefaults (DefaultsFile);

		static object Read (string kind, string text)
		{
			switch (kind) {
			case "Bool": return bool.Parse (text);
			case "Int": return (nint) long.Parse (text, CultureInfo.InvariantCulture);
			case "Float": return float.Parse (text, CultureInfo.InvariantCulture);
			case "Double": return double.Parse (text, CultureInfo.InvariantCulture);
			default: return text;
			}
		}

		static XElement Write (string key, object value)
		{
			switch (value) {
			case bool b: return new XElement ("Bool", new XAttribute ("Key", key), b);
			case nint i: return new XElement ("Int", new XAttribute ("Key", key), ((long) i).ToString (CultureInfo.InvariantCulture));
			case float f: return new XElement ("Float", new XAttribute ("Key", key), f.ToString ("R", CultureInfo.InvariantCulture));
			case double d: return new XElement ("Double", new XAttribute ("Key", key), d.ToString ("R", CultureInfo.InvariantCulture));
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
