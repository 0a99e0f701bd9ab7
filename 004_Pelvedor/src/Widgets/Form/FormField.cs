using System;
using System.Collections.Generic;

using Pelvedor.DataModel;

namespace Pelvedor.Widgets.Form
{
	/// <summary>
	/// One field of a form: the input parameter of its web service it fills, and its controls by
	/// role ("editText" is the control the user fills in).
	/// </summary>
	internal class FormField
	{
		internal FormField (WSInputParameter parameter)
		{
			Parameter = parameter;
			Name = parameter.Name;
			DataType = DataTypeOf (parameter.DataType);
		}

		internal WSInputParameter Parameter { get; private set; }

		internal string Name { get; private set; }

		internal DataType DataType { get; private set; }

		internal readonly Dictionary<string, object> data = new Dictionary<string, object> ();

		/// <summary>
		/// The field's type from its parameter's type name; a type without its own input is text.
		/// </summary>
		static DataType DataTypeOf (string typeName)
		{
			switch ((typeName ?? "").ToLowerInvariant ()) {
			case "date":
			case "datetime":
				return DataType.Date;
			case "bool":
			case "boolean":
				return DataType.Bool;
			case "hidden":
				return DataType.Hidden;
			default:
				return DataType.String;
			}
		}
	}
}
