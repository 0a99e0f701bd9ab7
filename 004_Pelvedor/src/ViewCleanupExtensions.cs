using System;
using UIKit;

namespace Pelvedor
{
	internal static class ViewCleanupExtensions
	{
		/// <summary>
		/// Takes every view under the view out of the tree, the deepest first.
		/// </summary>
		internal static void RemoveAllSubviewsRecurse(this UIView view)
		{
			foreach (var subview in view.Subviews)
			{
				subview.RemoveAllSubviewsRecurse();
				subview.RemoveFromSuperview();
			}
		}

		/// <summary>
		/// Takes the view's gesture recognizers off it.
		/// </summary>
		internal static void RemoveGestureRecognizers(this UIView view)
		{
			if (view.GestureRecognizers == null)
				return;
			foreach (var recognizer in view.GestureRecognizers)
				view.RemoveGestureRecognizer(recognizer);
		}

		/// <summary>
		/// Takes the view out of the tree and lets go of it.
		/// </summary>
		internal static void RemoveAndDispose(this UIView view)
		{
			view.RemoveFromSuperview();
			view.Dispose();
		}
	}
}
