/*
 * A view holding a UIProgressView that shows a numeric value as a fraction of MaxValue. The bar
 * stretches across the width and is centered vertically. A binding supplies DataType and the
 * parameter binding. The MaxValue, IsRequired and ParameterBinding setters, Bind and Reset all run
 * ResetInternal. ResetInternal feeds the stored value back through the Value setter when the value
 * passes the minimum check. The Value setter works out the fraction and picks the tint: the normal
 * color below 1 and the done color from 1 upward. IInputControl.Value returns the raw stored
 * object, not the fraction.
 */
using System;
using CoreGraphics;
using Foundation;
using UIKit;
using Pelvedor.DataModel;
using ObjCRuntime;
using System.Drawing;

namespace Pelvedor.Controls
{
	internal class DWProgressView : UIView, ILayoutTemplateControl, IInputControl
	{
		private UIProgressView _progressView;
		private WSInputParameter parameterBinding;
	    private double _maxValue;
        private object value;
        private IControlDataBinding binding;
        private bool isRequired;
        private string dataType;

        public AMSize? DeclaredSize { get; set; }

        internal UIProgressView ProgressView
        {
            get { return this._progressView; }
            private set { this._progressView = value; }
        }	 

		// Constructor
		public DWProgressView () : base()
		{
			Setup ();
		}

		// Constructor
		public DWProgressView (CGRect frame) : base(frame)
		{
			Setup ();
		}

        // Constructor
        public DWProgressView(IControlDataBinding dataBinding) : base()
        {
            Setup ();
            this.Binding = dataBinding;
        }

        // Constructor
        public DWProgressView(IControlDataBinding dataBinding, CGRect frame) : base(frame)
        {
            Setup ();
            this.Binding = dataBinding;
        }

		protected virtual void Setup ()
		{
			// Setup view hierarchy
			ProgressView = new UIProgressView (UIProgressViewStyle.Default);
			AddSubview (ProgressView);
			ProgressView.AutoresizingMask = UIViewAutoresizing.FlexibleWidth;
			// The bar starts 33 points high; LayoutSubviews keeps that height and only places the
			// bar.
			ProgressView.Frame = new CGRect (ProgressView.Frame.X, ProgressView.Frame.Y,
			                                 ProgressView.Frame.Width, 33);
		}

		public override void LayoutSubviews ()
		{
		    base.LayoutSubviews ();

            // The layout parameter is sized to this view's frame and takes the bar as its control.
            DWLayoutParam layoutParams = new DWLayoutParam (new AMSize (Frame.Size));

            var control = ProgressView;
            // Centered vertically and stretched across the width, at the height the bar's frame
            // already has.
            layoutParams.Gravity = VerticalAlignments.Center | HorizontalAlignments.Stretch;
            layoutParams.Control = control;
            layoutParams.SetHeight(control.Frame.Height);
            // The bar is laid out from the top-left corner of this view's bounds.
            layoutParams.DoLayout(CGPoint.Empty, new AMSize (Bounds.Size), null);
		}
								
		internal double MaxValue {
			set {
				_maxValue = value;
				// Re-applies the stored value so the fraction uses the new maximum: with value 5,
				// setting MaxValue to 10 shows 0.5.
				ResetInternal ();
			}
		}
		
		// MARK - ILayoutTemplateControl
		
		public IControlDataBinding Binding {
			set {
				this.binding = value;
				UpdateControlFromBinding ();
			}
		}
	
		public object Value {
			set {
				this.value = value;
				var currentValue = Convert.ToDouble (value);
				// Example: value 3 with MaxValue 4 gives 0.75 in the normal color; value 4 gives
				// 1.0 and switches to ProgressBarDoneColor.
				var progress = currentValue / _maxValue;
				_progressView.ProgressTintColor = progress < 1 ? Theme.Colors.Get ("ProgressBarColor") : Theme.Colors.Get ("ProgressBarDoneColor");
				_progressView.SetProgress((float)progress, false);
			}
		}
		
		public bool IsRequired {
			set {
				this.isRequired = value;
				ResetInternal ();
			}
		}
		
		public string DataType {
			set {
				this.dataType = value;
			}
		}
		
		public WSInputParameter ParameterBinding {
			set {
				this.parameterBinding = value;
				ResetInternal();
			}
		}
		
		public void Bind ()
		{
			ResetInternal ();
		}
			
		public void Reset ()
		{
			this.value = null;
			// The empty bar gets the normal color; ResetInternal then does nothing because the
			// value is null.
			_progressView.ProgressTintColor = Theme.Colors.Get ("ProgressBarColor");
			_progressView.SetProgress (0f, false);
			ResetInternal ();
		}
		
		private void UpdateControlFromBinding ()
		{
			//Nil binding
			if (this.binding == null) {
				ResetInternal();
			} else {
			    // The binding's DataType and parameter binding become this control's own, so
			    // ResetInternal can check type and minimum.
			    var uiControlDataBinding = this.binding;
			    if (uiControlDataBinding != null) {
				    this.DataType = uiControlDataBinding.DataType;
				    // This assigns the field, not the ParameterBinding setter, so ResetInternal
				    // runs only once, below.
				    this.parameterBinding = uiControlDataBinding.ParamBinding;
			    }
			    ResetInternal ();
			}
		}
		
		/// <summary>
		/// The stored value is shown again only when it matches DataType, and never when it is
		/// below the parameter's MinimalValue. A boxed value of another type makes the cast throw.
		/// </summary>
		private void ResetInternal ()
		{
			object v = this.value;
			if (v != null) {
				// A DataType other than "Int" or "Double" leaves the bar as it is.
				if (this.dataType == "Int") {
					int intValue = (int)v;
					// Example: with MinimalValue 0, a stored -1 is not shown and the bar keeps its
					// previous state.
					if (this.parameterBinding == null || this.parameterBinding.MinimalValue == null || intValue >= Convert.ToDouble (this.parameterBinding.MinimalValue)) {
						// Assigning Value redraws the bar and stores the same value again; the
						// Value setter does not call ResetInternal, so this does not recurse.
						Value = (int)v;
					}
				} else if (this.dataType == "Double") {
					double doubleValue = (double)v;
					if (this.parameterBinding == null || this.parameterBinding.MinimalValue == null || doubleValue >= Convert.ToDouble (this.parameterBinding.MinimalValue)) {
						Value = (double)v;
					}
				}
			}
		}

		object IInputControl.Value {
			get { return value; }
		}

        IControlDataBinding IInputControl.Binding { get { return binding; } }

        Scene IInputControl.Scene { get { return Scene.Of(this); } }
	}
}
