using System.Collections.Generic;
using UIKit;

namespace Pelvedor
{
	/// <summary>
	/// The appearance of a CMS item shown among its rows.
	/// </summary>
	class CMSProperties
	{
		readonly object item;
		readonly List<CMSListContent> rows;

		public CMSProperties(object item, List<CMSListContent> rows)
		{
			this.item = item;
			this.rows = rows;
		}

		/// <summary>
		/// The theme's list separator colour, light grey where the theme has none.
		/// </summary>
		internal AppearanceColor ListSeparatorColor
		{
			get { return new AppearanceColor("ListSeparator", UIColor.LightGray); }
		}
	}
}
