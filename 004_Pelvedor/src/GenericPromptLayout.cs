using System;
using System.Collections.Generic;

namespace Pelvedor
{
	/// <summary>
	/// A prompt layout that shows a list of fields: placed at a point with a width and a size of
	/// text (a row measured in a list), or belonging to an item's key value where it is shown.
	/// </summary>
	class GenericPromptLayout : PromptLayout
	{
		internal GenericPromptLayout(nfloat x, nfloat y, nfloat width, Settings.PromptSize size, List<string> promptFields, LayoutTemplate template)
		{
			X = x;
			Y = y;
			Width = width;
			Size = size;
			PromptFields = promptFields;
			Template = template;
		}

		internal GenericPromptLayout(DWKeyValue keyValue, LocationType locationType, List<string> dataContracts, LayoutTemplate template)
		{
			KeyValue = keyValue != null ? keyValue.Value : null;
			LocationType = locationType;
			DataContracts = dataContracts;
			Template = template;
		}

		internal nfloat X { get; private set; }
		internal nfloat Y { get; private set; }
		internal nfloat Width { get; private set; }
		internal Settings.PromptSize Size { get; private set; }

		/// <summary>
		/// The names of the fields the prompt shows, in order.
		/// </summary>
		internal List<string> PromptFields { get; set; }

		internal string KeyValue { get; private set; }

		/// <summary>
		/// The names of the data the prompt is bound to.
		/// </summary>
		internal List<string> DataContracts { get; private set; }
	}
}
