/*
 * A UISegmentedControl subclass that clears its background and tint in every constructor and
 * routes value changes to its own ValueChangedDW event. A target registered for "valueChanged:" is
 * swapped for this control's exported SelectButton: handler, which records the current selection
 * and raises the event. SelectButton(object, EventArgs) does the same for a UIButton sender,
 * taking the segment from the button's tag. Layout sizes at most four entries of the button list.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

using UIKit;
using Foundation;
using ObjCRuntime;
using RectangleF = CoreGraphics.CGRect;
using Class = System.AttributeUsageAttribute;

namespace Pelvedor {
	class DWSegmentedControl : UISegmentedControl {
		private float padding = 11;

		public float Padding {
			set {
				padding = value;
				// Setting Padding runs Initialize again, which clears the background and tint once
				// more.
				Initialize();
			}
		}


		public DWSegmentedControl() {
			Initialize();
		}

		public DWSegmentedControl(CoreGraphics.CGRect rect) : base(rect) {
			Initialize();
		}

		public DWSegmentedControl(System.IntPtr ptr) : base(ptr) {
			Initialize();
		}
			
		public void Initialize() {
			BackgroundColor = UIColor.Clear;
			TintColor = UIColor.Clear;
		}

		public override nint SelectedSegment {
			set {
				base.SelectedSegment = value;
				// This mirror of the selection is shared with the native handler.
				selectedSegment = value;
			}
		}

		public override void SetEnabled(bool enabled, nint segment) {
			base.SetEnabled(enabled, segment);
		}

		public event EventHandler ValueChangedDW;

		/// <summary>
		/// A "valueChanged:" selector is rerouted to "SelectButton:" on this control; all
		/// other selectors pass through unchanged.
		/// </summary>
		public override void AddTarget(Foundation.NSObject target, ObjCRuntime.Selector sel, UIKit.UIControlEvent events) {
			// The selector is compared by its name, and on a match the given target is dropped, so
			// this control receives the event itself.
			if(sel.ToString() == "valueChanged:") {
				base.AddTarget(this, new Selector("SelectButton:"), events);
			} else {
				base.AddTarget(target, sel, events);
			}
		}

		public void SetButtonCount(nint count) {
			// Starts an empty button list; LayoutSubviews frames only the buttons this list holds.
			buttons = new List<UIButton>();
		}

		public void SetButtonCount(int count) {
			SetButtonCount((nint)count);
		}

		/// <summary>
		/// The Export attribute makes this private method reachable under the selector that
		/// AddTarget registers.
		/// </summary>
		[Export("SelectButton:")]
		private void SelectButtonNative(NSObject sender) {
			selectedSegment = SelectedSegment;
			if(ValueChangedDW != null) {
				ValueChangedDW(this, EventArgs.Empty);
			}
		}

		public void SelectButton(object sender, EventArgs e) {
			UIButton btn = (UIButton)sender;
			// The button's Tag is taken as the segment index, so each button's tag must match its
			// position.
			SelectedSegment = btn.Tag;

			if(ValueChangedDW != null) {
				ValueChangedDW(this, e);
			}
		}

		public override void InsertSegment(UIImage image, nint position, bool animated) {
			Console.WriteLine("InsertSegment(UIImage image, nint position, bool animated);");
		}

		public override void InsertSegment(String title, nint position, bool animated) {
			Console.WriteLine("InsertSegment(String title, nint position, bool animated);");
		}

		public bool AdjustInsetsForNavbar = false;
		List<UIButton> buttons = null;
		nint selectedSegment;

		public override void LayoutSubviews() {
			base.LayoutSubviews();
			// Each of at most four buttons gets a quarter of the width and the full height at
			// origin 0,0. For example, a control 320 wide gives frames 80 wide.
			for (int i = 0; i < 4; i++) {
				if(buttons != null && i < buttons.Count) {
					buttons[i].Frame = new RectangleF(0, 0, Frame.Width / 4, Frame.Height);
				}
			}
		}
	}
}
