using System.Collections.Generic;

namespace Pelvedor
{
	/// <summary>
	/// The element a layout template is evaluated for: its attributes, by name, which the
	/// template's {element:name} places show.
	/// </summary>
	internal class LayoutElement
	{
		internal const string TemplateLayoutKey = "template";

		internal LayoutElement(string key, Dictionary<string, string> attributes)
		{
			Key = key;
			Attributes = attributes;
		}

		internal string Key { get; private set; }

		internal Dictionary<string, string> Attributes { get; private set; }

		/// <summary>
		/// Attributes the element lacks take their default: empty text.
		/// </summary>
		internal void CollectAttributeDefaults()
		{
			if (!Attributes.ContainsKey(LinkingKeys.Total))
				Attributes[LinkingKeys.Total] = string.Empty;
		}
	}
}
