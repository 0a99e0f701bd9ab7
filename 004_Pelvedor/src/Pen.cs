using CoreGraphics;

namespace Pelvedor
{
	/// <summary>
	/// The pen a polaroid's frame is drawn with.
	/// </summary>
	static class Pen
	{
		/// <summary>
		/// The width of the frame beside and above the photo, and below it.
		/// </summary>
		internal static readonly CGSize DefaultDims = new CGSize (8, 30);
	}
}
