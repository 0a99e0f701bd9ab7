namespace Pelvedor
{
	/// <summary>
	/// Colours the status bar's text.
	/// </summary>
	internal interface IStatusBarColoring
	{
		void UpdateStatusBarTextColor(UIKit.UIColor color);
	}
}
