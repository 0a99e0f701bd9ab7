using System;

namespace Pelvedor
{
	/// <summary>
	/// One content an application item's data is made of: the name of its content structure.
	/// </summary>
	internal class ContentDefinition
	{
		internal string Reference { get; set; }
	}
}
