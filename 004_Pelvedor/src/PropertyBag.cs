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

		/// <summary>
		/// Casts to the base dictionary because the new indexer below has only a setter.
		/// </summary>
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
		/// Setter only: reads go through the base Dictionary indexer.
		/// </summary>
		public new string this[string key]
		{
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
	}
}
