// Stand-in of the native ASValueTrackingSlider binding: a slider that shows its value above its
// thumb; it keeps its range, value, colours and font (nothing is drawn).
using System;
using CoreGraphics;
using UIKit;

namespace Pelvedor.ValueTrackingSlider.IOS
{
	public class ASValueTrackingSlider : UISlider
	{
		public ASValueTrackingSlider () { }
		public ASValueTrackingSlider (CGRect frame) : base (frame) { }

		public float MinimumValue {
			get => MinValue;
			set => MinValue = value;
		}

		public float MaximumValue {
			get => MaxValue;
			set => MaxValue = value;
		}

		/// <summary>Whether the value's popup takes the value design.</summary>
		public bool IsValueDesign { get; set; }

		/// <summary>Whether the value shows above the thumb.</summary>
		public bool DisplaysValue { get; set; }

		public UIColor TextColor { get; set; }
		public UIFont Font { get; set; }

		public void SetValue (float value) => Value = value;
	}
}
