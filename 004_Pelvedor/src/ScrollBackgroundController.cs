using UIKit;
using CoreGraphics;
using Foundation;

namespace Pelvedor
{
	/// <summary>
	/// Shifts two background views vertically according to the step reached.
	/// </summary>
	class ScrollBackgroundController
	{
		private UIView view1;
		private UIView view2;

		public int Steps;
		private int currentStep;

		#region Public Properties

		public int CurrentStep
		{
			set { this.currentStep = value; }
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Clamped at Steps; there is no lower bound.
		/// </summary>
		public void IncreaseStep()
		{
			currentStep++;

			if (currentStep > Steps) {
				currentStep=Steps;
			}
		}

		/// <summary>
		/// Moves each view relative to its current frame, so repeated calls accumulate. SetValues
		/// must run first.
		/// </summary>
		public void PositionView(CGPoint pos)
		{
			var newRect1 = this.view1.Frame;
			var newRect2 = this.view2.Frame;
			newRect1.Y = (float)(this.view1.Frame.Y - ScrollLogicOverlay.YPositionBackView(this.view1.Frame, this.currentStep, this.Steps));
			newRect2.Y = (float)(this.view2.Frame.Y - ScrollLogicOverlay.YPositionBackView(this.view2.Frame, this.currentStep, this.Steps));

			this.view1.Frame = newRect1;
			this.view2.Frame = newRect2;
		}

		#endregion
	
		#region Constructor

		public ScrollBackgroundController()
		{

		}

		/// <summary>
		/// Sets the values.
		/// </summary>
		/// <param name="view1">View1.</param>
		/// <param name="view2">View2.</param>
		/// <param name="movingRect">Moving rect.</param>
		public void SetValues (UIView view1, UIView view2, CGRect movingRect)
		{
			this.view1 = view1;
			this.view2 = view2;
		}
		#endregion
	}
}
