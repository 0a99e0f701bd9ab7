using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Pelvedor.DataModel
{
	/// <summary>
	/// New content of a content structure, made in an item's context, with its property values.
	/// </summary>
	internal class ApplicationContent
	{
		readonly Dictionary<string, object> values = new Dictionary<string, object>();

		internal string Reference { get; private set; }

		internal ApplicationItemContent Context { get; private set; }

		internal ApplicationContent(string reference, ApplicationItemContent context)
		{
			Reference = reference;
			Context = context;
		}

		internal void SetPropertyValue(string name, object value)
		{
			values[name] = value;
		}

		/// <summary>
		/// The property values, no longer to be changed.
		/// </summary>
		internal ReadOnlyDictionary<string, object> ToReadOnlyContent()
		{
			return new ReadOnlyDictionary<string, object>(new Dictionary<string, object>(values));
		}
	}
}
