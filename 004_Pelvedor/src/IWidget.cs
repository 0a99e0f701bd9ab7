using System.Collections.ObjectModel;

namespace Pelvedor
{
	/// <summary>
	/// A screen as its item's place in a collection sees it: its item and the collection it shows.
	/// </summary>
	interface IWidget
	{
		ApplicationItem Item { get; }

		/// <summary>
		/// The rows of the collection the holder around the screen keeps.
		/// </summary>
		ReadOnlyCollection<CMSListContent> GetCollection(CollectionHolder holder);
	}
}
