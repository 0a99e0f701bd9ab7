// Stand-in of the iOS SDK: a slider keeps its value (kept between its minimum and maximum) and its
// images; SetValue does not send ValueChanged, as on iOS.
using System;
using CoreGraphics;
using Foundation;

namespace UIKit
{
	public class UISlider : UIControl
	{
		float value;

		public UISlider () { }
		public UISlider (CGRect frame) : base (frame) { }
		protected internal UISlider (IntPtr handle) : base (handle) { }

		public virtual float MinValue { get; set; }
		public virtual float MaxValue { get; set; } = 1;

		public virtual float Value {
			get => value;
			set => this.value = Math.Max (MinValue, Math.Min (MaxValue, value));
		}

		public virtual void SetValue (float value, bool animated) => Value = value;

		public virtual UIImage MinValueImage { get; set; }
		public virtual UIImage MaxValueImage { get; set; }
		public virtual UIColor MinimumTrackTintColor { get; set; }
		public virtual UIColor MaximumTrackTintColor { get; set; }

		public virtual void SetThumbImage (UIImage image, UIControlState forState) { }
		public virtual void SetMinTrackImage (UIImage image, UIControlState forState) { }
		public virtual void SetMaxTrackImage (UIImage image, UIControlState forState) { }
	}
}
