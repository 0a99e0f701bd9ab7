using UIKit;
using ObjCRuntime;
using CoreGraphics;
using CoreAnimation;

namespace Pelvedor.Services
{
	/// <summary>
	/// Style of controller transition.
	/// </summary>
	public enum ModalViewStyle
	{
		/// <summary>
		/// Cross disolves the view.
		/// </summary>
		CrossDisolve,
		/// <summary>
		/// Covers vertically.
		/// </summary>
		CoverVertical,
		/// <summary>
		/// The PopUp style.
		/// </summary>
		PopUp,
		/// <summary>
		/// The FlipHorizontal style.
		/// </summary>
		FlipHorizontal,
	}
}
