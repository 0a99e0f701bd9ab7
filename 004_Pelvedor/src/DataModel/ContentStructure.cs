using System;
using System.Collections.Generic;

namespace Pelvedor.DataModel
{
	/// <summary>
	/// The fields of a content, by the name of the content they belong to.
	/// </summary>
	internal class ContentStructure
	{
		internal Dictionary<string, List<AMDataField>> Fields { get; } = new Dictionary<string, List<AMDataField>>();

		/// <summary>
		/// The name of the structure (e.g. "ApplicationUser").
		/// </summary>
		internal string Name { get; set; } = string.Empty;

		/// <summary>
		/// The structure's id.
		/// </summary>
		internal Guid Identifier { get; set; }
	}
}
