using System;
using CoreGraphics;

namespace Pelvedor
{
	/// <summary>
	/// Where the background views stand for a scroll step.
	/// </summary>
	static class ScrollLogicOverlay
	{
		/// <summary>
		/// How far up the back view stands at the step: its height spread over the steps, e.g. a
		/// 600 high view at step 1 of 3 gives 200; no steps gives 0.
		/// </summary>
		internal static nfloat YPositionBackView(CGRect frame, int currentStep, int steps)
		{
			if (steps <= 0)
				return 0;
			var step = Math.Max(0, Math.Min(currentStep, steps));
			return frame.Height * step / steps;
		}
	}
}
