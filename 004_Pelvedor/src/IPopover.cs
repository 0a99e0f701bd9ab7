namespace Pelvedor
{
	/// <summary>
	/// A screen shown in a popover: what it opens is opened from the screen below it.
	/// </summary>
	internal interface IPopover
	{
	}
}
