/*
 * Describes a custom-properties document for XML serialization: a values root whose property
 * elements carry key, value, type and default attributes, each stored in a private field.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using Foundation;

namespace Pelvedor {
	[Serializable]
	[System.Diagnostics.DebuggerDisplay("{Key}={Value}")]
	[Preserve (AllMembers = true)]
	[XmlType(AnonymousType=true)]
	[XmlRoot("property")]
	public class CustomJSPropertyInfo
	{
		string keyField;
		[XmlAttribute("key")]
		public string Key {
			set {
				keyField = value;
			}
		}

		string valueField;
		[XmlAttribute("value")]
		public string Value {
			set {
				valueField = value;
			}
		}
		/// <summary>
		/// The Guid given to Type is kept only in its string form.
		/// </summary>
		string typeField;
		[XmlAttribute("type")]
		public System.Guid Type {
			set {
				typeField = value.ToString ();
			}
		}

		[XmlAttribute ("defaultValue")]
		public string DefaultValue { set; get; }
	}

	[Serializable]
	[Preserve (AllMembers = true)]
	[XmlRoot("values", IsNullable=false, Namespace="")]
	public class CustomJSPropertiesInfo
	{
		/// <summary>
		/// Holds one entry for each property element, in document order.
		/// </summary>
		List<CustomJSPropertyInfo> valuesField;

		[XmlElement("property")]
		public List<CustomJSPropertyInfo> Values {
			set {
				valuesField = value;
			}
		}
	}
}
