using System;

namespace Pelvedor
{
	/// <summary>
	/// A command that shows a piece of content in a data list only with or only without data items.
	/// </summary>
	internal class CMSContentVisibility
	{
		internal ApplicationItem DataListElement { get; set; }

		internal VisibilityMode GlobalVisibility { get; set; }
	}
}
