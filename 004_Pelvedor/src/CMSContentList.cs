using System.Collections.Generic;

namespace Pelvedor
{
	/// <summary>
	/// The contents of a content list item (CMSListContent.Content). An item may also be given its
	/// content as text (JSON), which the list keeps as Text.
	/// </summary>
	internal class CMSContentList : List<CMSContent>
	{
		internal string Text { get; private set; }

		/// <summary>
		/// Where the contents come from (the CMS's lists or Contentful).
		/// </summary>
		internal CMSListContent.CMSType CMSType { get; set; }

		public static implicit operator CMSContentList(string text)
		{
			return new CMSContentList() { Text = text };
		}
	}
}
