/*
 * A form input that lays out a minimum label, a value-tracking slider and a maximum label in a
 * vertical linear layout, and exposes the slider's value to the page's input handling. Setup reads
 * maxValue, minValue, default and the other attributes from the layout attributes, resolving
 * templates against the page data, then builds the slider and labels and records the current
 * value. Every value change copies the slider value into Value_Backing, which Reset falls back on.
 * The setters dereference Bar and the labels, which only Setup creates, and Setup needs ParentPage
 * to be non-null.
 */
using System;
using System.Linq;
using CoreGraphics;
using Foundation;
using UIKit;
using Pelvedor.ValueTrackingSlider.IOS;
using Pelvedor.DataModel;
using System.Runtime.CompilerServices;

namespace Pelvedor
{
	internal class DWSlider : DWLinearLayout, ILayoutTemplateControl, IInputControl
	{
		float _stepValue;
		float _defaultValue;
		bool _displayMinMax;
		nuint _precision;

		object Value_Backing;

		bool IsRequired_Backing;
		string DataType_Backing;
		WSInputParameter ParameterBinding_Backing;

		#region Members - ILayoutTemplateControl implementation

		object ILayoutTemplateControl.Value
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				// The value is unboxed straight to float, so it must be a boxed float; it is then
				// mirrored into Value_Backing.
				Bar.SetValue((float)value);
				HandleValueChanged(null, EventArgs.Empty);
			}

		}

		public bool IsRequired
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				IsRequired_Backing = value;
			}
		}

		public string DataType
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				DataType_Backing = value;
			}
		}

		public WSInputParameter ParameterBinding
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				ParameterBinding_Backing = value;
			}
		}
		#endregion

		#region Combine methods from ILayoutTemplateControl and IInputControl

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Bind()
		{
			// Registers with the page only when a parameter binding was set and the control is on
			// a page.
			if (ParameterBinding_Backing != null && ParentPage != null)
				ParentPage.TryAttachInputParameter(this);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Reset()
		{
			// Reset prefers a nonzero default, then the last recorded value, then 0. A default of
			// exactly 0 counts as no default, so Reset falls through to the last value.
			if (_defaultValue != 0)
				Bar.SetValue(_defaultValue);
			else if (Value_Backing != null)
				Bar.SetValue((float)Value_Backing);
			else
				Bar.SetValue(0);

			HandleValueChanged(null, EventArgs.Empty);
		}
		#endregion

		#region Members - DWSlider

		/// <summary>
		/// The layout node's attributes the slider is set up from.
		/// </summary>
		internal LayoutAttributes Attributes { get; } = new LayoutAttributes();

		/// <summary>
		/// The page showing the slider; null until it is on one.
		/// </summary>
		Scene ParentPage
		{
			get { return Scene.Of(this); }
		}

		/// <summary>
		/// How the slider passes touches through and places and packs its views.
		/// </summary>
		internal TouchHandling OnHorizontalTouch { get; set; }

		internal TouchHandling OnVerticalTouch { get; set; }

		internal HorizontalAlignment HorizontalAlignment { get; set; }

		internal VerticalAlignment VerticalAlignment { get; set; }

		internal FlowLayout Packing { get; set; }

		ASValueTrackingSlider bar;

		DWLabel minLabel;

		DWLabel maxLabel;

		#endregion

		#region Properties

		internal float StepValue
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{ 
				_stepValue = value;
				// The precision is recomputed from the step every time the step is set.
				UpdatePrecision(_stepValue);
			}
		}

		internal float MinValue
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				Bar.MinimumValue = value;
				// This setter writes the number in the default float format, while Setup uses
				// "0.#"; so 2.34 shows as 2.34 here but as 2.3 from Setup.
				MinLabel.Text = value.ToString();
			}
		}

		internal float MaxValue
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				Bar.MaximumValue = value;
				MaxLabel.Text = value.ToString();
			}
		}

		internal float DefaultValue
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_defaultValue = value;
				this.Bar.SetValue(value);
			}
		}

		internal bool DisplayValue
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				Bar.IsValueDesign = value;
				Bar.DisplaysValue = value;
			}
		}

		internal bool DisplayMinMax
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_displayMinMax = value;
				this.MinLabel.Hidden = !value;
				this.MaxLabel.Hidden = !value;
			}
		}

		internal ASValueTrackingSlider Bar
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			private set { bar = value; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return bar; }
		}

		internal DWLabel MinLabel
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			private set { minLabel = value; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return minLabel; }		
		}

		internal DWLabel MaxLabel
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			private set { maxLabel = value; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return maxLabel; }	
		}

		internal UIColor ActiveColor
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				Bar.MaximumTrackTintColor = value;
				Bar.MinimumTrackTintColor = value;
			}
		}

		internal UIColor ValueTextColor
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				Bar.TextColor = value;
			}
		}

		internal UIColor TextColor
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				MinLabel.TextColor = value;
				MaxLabel.TextColor = value;
			}
		}

		internal UIFont Font
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				Bar.Font = value;
				MinLabel.Font = value;
				MaxLabel.Font = value;
			}
		}

		#endregion

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void UpdatePrecision(float value)
		{
			// Works on the text of the fractional part, reversed. After the first nonzero digit is
			// found, every later character is counted. For 0.25 the reversed text "52.0" gives a
			// count of 3 (for '2', '.' and '0'); a whole-number step gives 0.
			float round = value % 1;
			if (round == 0)
				_precision = 0;
			else
			{
				string roundString = round.ToString();
				int counter = 0;
				char[] array = roundString.ToCharArray();
				char[] reverseArray = new char[array.Length];
				for (int index = array.Length - 1; index >= 0; index--)
				{

					reverseArray[array.Length - index - 1] = array[index];
				}
				bool firstNumberFound = false;
				foreach (char c in reverseArray)
				{
					if (firstNumberFound)
						counter++;

					if (c.Equals('0'))
						continue;

					else if (c.Equals('1') || c.Equals('2') || c.Equals('3') || c.Equals('4') || c.Equals('5') || c.Equals('6') || c.Equals('7') || c.Equals('8') || c.Equals('9'))
						firstNumberFound = true;
				}
				_precision = (nuint)counter;
			}
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		void Setup()
		{
			this.UserInteractionEnabled = true;
			Orientation = Orientation.Vertical;
			OnHorizontalTouch = TouchHandling.allow;
			OnVerticalTouch = TouchHandling.disallow;
			this.ContentMode = UIViewContentMode.ScaleToFill;
			HorizontalAlignment = HorizontalAlignment.center;
			VerticalAlignment = VerticalAlignment.fill;
			Packing = FlowLayout.rightleft;

			// maxValue falls back to 5 whether it is missing or unparsable, and minValue falls
			// back to 0. An unparsable default leaves the slider's value untouched.
			bool ok = float.TryParse(this.Attributes.ValueOrAlternativeIfContainsTemplate("maxValue", ParentPage.Data, "5"), out float iMax);

			if (!ok)
				iMax = 5;

			bool ok2 = float.TryParse(this.Attributes.ValueOrAlternativeIfContainsTemplate("minValue", ParentPage.Data).ReplaceTemplateWith(ParentPage.Data), out float iMin);

			if (!ok2)
				iMin = 0;

			bool ok3 = float.TryParse(this.Attributes.ValueOrAlternativeIfContainsTemplate("default", ParentPage.Data).ReplaceTemplateWith(ParentPage.Data), out float defaultIs);

			Bar = new ASValueTrackingSlider
			{
				MinimumValue = iMin,
				MaximumValue = iMax,
				ContentMode = UIViewContentMode.ScaleToFill,
				IsValueDesign = true,
				DisplaysValue = true,
			};


			Bar.MaxValueImage = UIImage.FromBundle("Assets/pelvedor/HIG/backgroundSubtext.png");
			Bar.MinValueImage = UIImage.FromBundle("Assets/pelvedor/HIG/backgroundSubtext.png");

			if (ok3)
			{
				_defaultValue = defaultIs;
				Bar.SetValue(defaultIs);
			}

			// The step is parsed from the "defaultValue" attribute; a failed parse leaves it at 0,
			// which makes the precision 0.
			float.TryParse(this.Attributes.ValueOrAlternativeIfContainsTemplate("defaultValue").ReplaceTemplateWith(ParentPage.Data), out _stepValue);
			UpdatePrecision(_stepValue);

			// The value display stays on unless the attribute is exactly "false", and the min/max
			// labels show only when theirs is exactly "true"; both comparisons are case-sensitive.
			bool displayValue = !this.Attributes.ValueOrAlternativeIfContainsTemplate("displayValue")
					.Equals("false");

			Bar.IsValueDesign = displayValue;

			Bar.DisplaysValue = displayValue;

			var minMax = this.Attributes.ValueOrAlternativeIfContainsTemplate("displayMinMax")
					.Equals("true");

			if (this.Attributes.ValueOrAlternativeIfContainsTemplate("activeColor") != null)
			{
				UIColor tintcolor = this.Attributes["activeColor"]
					.IfContainsTemplateReturns(ParentPage.Data)
					.ColorWithHexString();

				Bar.MaximumTrackTintColor = tintcolor;
				Bar.MinimumTrackTintColor = tintcolor;
			}

				// Lastly, create labels for the min and max values if requested
			var _font = Style.Current.Font.SmallFontSize.ToFont();

			MinLabel = new DWLabel();
			MinLabel.Text = iMin.ToString("0.#");
			MinLabel.VerticalAlignment = (UIControlContentVerticalAlignment)VerticalAlignment.fill;
			// The assignment inside the expression records the flag and also hides both labels
			// unless displayMinMax was "true".
			MinLabel.Hidden = !(_displayMinMax = minMax);
			MinLabel.HorizontalAlignment = HorizontalAlignment.left;
			MinLabel.TextColor = Style.Current.FormElement.SliderSevereTextColor.ToColor();
			MinLabel.Font = _font;
			MinLabel.Lines = 2;
			MinLabel.Width = (5 * 40) + 1;

			MaxLabel = new DWLabel();
			MaxLabel.Text = iMax.ToString("0.#");
			MaxLabel.VerticalAlignment = (UIControlContentVerticalAlignment)VerticalAlignment.fill;
			MaxLabel.Hidden = !(_displayMinMax = minMax);
			MaxLabel.HorizontalAlignment = HorizontalAlignment.right;
			MaxLabel.TextColor = Style.Current.FormElement.SliderSevereTextColor.ToColor();
			MaxLabel.Font = _font;
			MaxLabel.Width = 5 * 40;
			MaxLabel.Lines = 2;

			Bar.Font = _font;

			// Because these views where being added to the views container of adcell we need to add them

			Add(MinLabel);
			Add(Bar);
			Add(MaxLabel);

			Bar.ValueChanged += (sender, e) =>
			{
				this.HandleValueChanged(sender, e);
			};

			// Records the starting value so Value_Backing is set before the user ever moves the
			// slider.
			this.HandleValueChanged(this, new EventArgs());
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		void HandleValueChanged(object sender, EventArgs e)
		{
			// Value_Backing only mirrors the slider; Reset reads it back when no default is set.
			Value_Backing = Bar.Value;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void Dispose(bool disposing) {
            base.Dispose(disposing);
		}

		object IInputControl.Value
		{
			get { return Bar.Value; }
		}

		/// <summary>
		/// Provides no data binding through this interface; the slider's value is exposed only
		/// through the Value getter.
		/// </summary>
		IControlDataBinding IInputControl.Binding { get { return null; } }

		Scene IInputControl.Scene { get { return Scene.Of((object)this as UIKit.UIResponder); } }
	}
}
