using System;
using UIKit;
using CoreGraphics;
using Foundation;

namespace Pelvedor
{
	/// <summary>
	/// Shifts two background views vertically according to the step reached.
	/// </summary>
	class ScrollBackgroundController : IDisposable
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

		CGRect container;

		/// <summary>
		/// The frame of the area the background fills (on an iPad not the whole screen).
		/// </summary>
		public CGRect IPad
		{
			set { container = value; }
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

		/// <summary>
		/// Back to the first step: the views fill the container again, at its top.
		/// </summary>
		public void ResetToCurrentState()
		{
			currentStep = 0;
			foreach (var view in new[] { view1, view2 }) {
				if (view == null)
					continue;
				var frame = view.Frame;
				view.Frame = new CGRect(frame.X, 0, container.Width > 0 ? container.Width : frame.Width, container.Height > 0 ? container.Height : frame.Height);
			}
		}

		public void Dispose()
		{
			view1 = null;
			view2 = null;
		}

		#endregion
	
		#region Constructor

		public ScrollBackgroundController()
		{

		}

		/// <summary>
		/// One view moves as both the front and the back view.
		/// </summary>
		public ScrollBackgroundController(UIView view)
		{
			SetValues(view, view, view.Frame);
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
