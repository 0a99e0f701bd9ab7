namespace Pelvedor
{
	/// <summary>
	/// How a layout places its content down: by UIKit's content vertical alignment values.
	/// </summary>
	internal enum VerticalAlignment
	{
		center = 0,
		top = 1,
		bottom = 2,
		fill = 3
	}
}
