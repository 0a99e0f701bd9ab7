using System.Collections.ObjectModel;
using Pelvedor.New;

namespace Pelvedor
{
	/// <summary>
	/// The photo list of a page's CMS list, showing the rows it is given.
	/// </summary>
	class CMSList_InlineOverview : Widgets.Photos.PhotoListViewController
	{
		internal ReadOnlyCollection<CMSListContent> collection;

		public override void ViewDidLoad()
		{
			base.ViewDidLoad();
			if (collection != null)
				ItemsSource = collection.GroupItems(ItemGroupSource.None);
		}
	}
}
