namespace Pelvedor
{
	/// <summary>
	/// A screen (or title view) that shows a popover of its own; the back button closes it first.
	/// </summary>
	internal interface IPopOverCapable
	{
		UIKit.UIPopoverController PopOver { get; }
	}
}
