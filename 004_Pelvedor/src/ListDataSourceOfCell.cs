using UIKit;

namespace Pelvedor
{
	/// <summary>
	/// The items of a list widget whose rows are cells of the type C.
	/// </summary>
	internal class ListDataSource<T, C> : ListDataSource<T> where C : UITableViewCell
	{
		internal ListDataSource(BaseList<T, C> controller) : base(controller)
		{
		}
	}
}
