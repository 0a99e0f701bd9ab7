using CoreGraphics;

namespace Pelvedor
{
	/// <summary>
	/// A photo the code lays out itself: placed and sized as given, in a frame of the pen's width.
	/// </summary>
	internal class ProgramPolariodFoto : PolariodFoto
	{
		/// <summary>
		/// The frame of the pen's width around the picture (dims), faded to alpha.
		/// </summary>
		internal void Initialize (CGRect place, CGSize size, CGSize dims, float alpha)
		{
			Frame = new CGRect (place.Location, new CGSize (System.Math.Abs ((double)size.Width), System.Math.Abs ((double)size.Height)));
			Alpha = alpha;
			LayoutSubviews ();
		}
	}
}
