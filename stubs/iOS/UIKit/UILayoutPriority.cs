// Stand-in of the iOS SDK: layout priorities and axes; kept as values, no solver runs here.
namespace UIKit
{
	public enum UILayoutPriority
	{
		Required = 1000,
		DefaultHigh = 750,
		DefaultLow = 250,
		FittingSizeLevel = 50,
	}

	public enum UILayoutConstraintAxis : long
	{
		Horizontal = 0,
		Vertical = 1,
	}
}
