using System.Collections.Generic;

namespace Pelvedor.New
{
	/// <summary>
	/// The categories whose colours the widgets opened later show.
	/// </summary>
	class CategoryColors : Preset
	{
		internal CategoryColors(List<CMSCategory> categories)
		{
			Categories = categories;
		}

		internal List<CMSCategory> Categories { get; private set; }
	}
}
