using System;
using System.Collections.Generic;

namespace Pelvedor
{
	/// <summary>
	/// The attributes of a layout node by name; a value may hold templates ("{field}") filled from
	/// a row.
	/// </summary>
	internal class LayoutAttributes : Dictionary<string, string>
	{
		public LayoutAttributes() : base(StringComparer.OrdinalIgnoreCase)
		{
		}

		/// <summary>
		/// The attribute's value; null when the node has none.
		/// </summary>
		public new string this[string name]
		{
			get
			{
				string value;
				return TryGetValue(name, out value) ? value : null;
			}
			set { base[name] = value; }
		}

		/// <summary>
		/// The attribute's value, its templates filled from the row; the alternative ("" when none is
		/// given) when the node has no such attribute or a template has no row to fill it.
		/// </summary>
		public string ValueOrAlternativeIfContainsTemplate(string name, CMSListContent data = null, string alternative = null)
		{
			var value = this[name];
			if (value == null || (value.ContainsTemplate() && data == null))
				return alternative ?? "";
			return value.ReplaceTemplateWith(data);
		}
	}
}
