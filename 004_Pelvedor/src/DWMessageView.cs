/*
 * A linear-layout view that overrides TouchesEnded without calling the base implementation, so the
 * base class's handling of finished touches does not run.
 */
using MitaDex;
using Foundation;
using UIKit;

using Pelvedor.Services;
using Pelvedor;

namespace Pelvedor
{
	internal class DWMessageView:DWLinearLayout
	{
		#region Public Methods and Operators

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override void TouchesEnded(NSSet touches, UIEvent evt) {}
		
		#endregion
	}
}
