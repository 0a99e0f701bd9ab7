using UIKit;

namespace Pelvedor.Widgets.DataList
{
	/// <summary>
	/// The detail pages of a data list's rows, next to the shown one: each made from the item of
	/// its row.
	/// </summary>
	internal class DLDetailNextPreviousDataSource : SharedNextPreviousViewDataSource<UIViewController>
	{
		public DLDetailNextPreviousDataSource(UIViewController current, IAMNextPrevious nextprevious) : base(current, nextprevious)
		{
		}

		protected override UIViewController MakeNewInstance(ApplicationItem item)
		{
			return item == null ? null : item.LoadViewController();
		}
	}
}
