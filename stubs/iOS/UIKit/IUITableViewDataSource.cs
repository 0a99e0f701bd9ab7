// Stand-in of the iOS SDK: the protocol of a table's data source (the stand-in's table takes its rows from Source).
namespace UIKit
{
	public interface IUITableViewDataSource
	{
	}
}
