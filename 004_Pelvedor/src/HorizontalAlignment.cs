namespace Pelvedor
{
	/// <summary>
	/// How a layout or label places its content across: by UIKit's text alignment values.
	/// </summary>
	internal enum HorizontalAlignment
	{
		left = 0,
		center = 1,
		right = 2,
		fill = 3
	}
}
