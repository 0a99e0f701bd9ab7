using System.Collections.ObjectModel;
using UIKit;

namespace Pelvedor
{
	/// <summary>
	/// A view around the screens of one collection: it keeps the collection's rows for them.
	/// </summary>
	class CollectionHolder : UIView
	{
		internal ReadOnlyCollection<CMSListContent> Collection { get; set; }
	}
}
