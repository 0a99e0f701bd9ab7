using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Web;

namespace Pelvedor
{
	/// <summary>
	/// Dictionary of string properties; every constructor copies entries through the indexer, so a
	/// later duplicate key overwrites instead of throwing.
	/// </summary>
	internal class PropertyBag : Dictionary<string,string>
	{
		public static readonly PropertyBag Empty = new PropertyBag();

		/// <summary>
		/// The value of the key; null when the bag has none.
		/// </summary>
		internal string GetValueOrDefault(string key)
		{
			string value;
			return TryGetValue(key, out value) ? value : null;
		}

		public PropertyBag()
		{
			
		}

		public PropertyBag(NameValueCollection src)
		{
			foreach (string key in src)
			{
				this[key] = src[key];
			}
		}

		public PropertyBag(PropertyBag src)
		{
			foreach (string key in src.Keys)
			{
				this[key] = ((Dictionary<string, string>)src)[key];
			}
		}

		/// <summary>
		/// A null filter copies every key; otherwise only keys starting with the filter are kept.
		/// </summary>
		public PropertyBag(NameValueCollection src, string filter)
		{
			foreach (string key in src)
			{
				if (filter == null || key.StartsWith(filter))
				{
					this[key] = src[key];
				}
			}
		}

		public PropertyBag(PropertyBag src, string filter)
		{
			foreach (string key in src.Keys)
			{
				if (filter == null || key.StartsWith(filter))
				{
					this[key] = ((Dictionary<string, string>)src)[key];
				}
			}
		}

		public PropertyBag(Dictionary<string, string> src)
		{
			foreach (string key in src.Keys)
			{
				this[key] = src[key];
			}
		}

		/// <summary>
		/// Reading a key that is not there gives null.
		/// </summary>
		public new string this[string key]
		{
			get
			{
				string value;
				return TryGetValue(key, out value) ? value : null;
			}
			set
			{
				if (ContainsKey(key))
				{
					base[key] = value;
				}
				else
				{
					Add(key, value);
				}
			}
		}

		public string GetValue(string key)
		{
			return this[key];
		}

		/// <summary>
		/// The value under the key; null when there is none.
		/// </summary>
		public string Get(string key)
		{
			return this[key];
		}

		/// <summary>
		/// Whether the key is present, even with an empty value.
		/// </summary>
		public bool Has(string key)
		{
			return ContainsKey(key);
		}

		public void SetValue(string key, string value)
		{
			this[key] = value;
		}

		/// <summary>
		/// Reads the XML file at path: every element under the root is one entry, named by its
		/// "name" attribute (else its element name), valued by its "value" attribute (else its text).
		/// </summary>
		public static PropertyBag FromXml(string path)
		{
			var bag = new PropertyBag();
			foreach (var element in System.Xml.Linq.XDocument.Load(path).Root.Elements())
			{
				bag[(string)element.Attribute("name") ?? element.Name.LocalName] = (string)element.Attribute("value") ?? element.Value;
			}
			return bag;
		}

		/// <summary>
		/// The value under the key converted to the type; the type's default when there is none.
		/// </summary>
		public T Get<T>(string key)
		{
			var value = this[key];
			if (value == null)
				return default(T);
			return (T)Convert.ChangeType(value, typeof(T), System.Globalization.CultureInfo.InvariantCulture);
		}
	}
}
