namespace Pelvedor
{
	/// <summary>
	/// No screen: for calls that take a parent screen where there is none.
	/// </summary>
	static class Dummy
	{
		internal static readonly UIKit.UIViewController Value = null;
	}
}
