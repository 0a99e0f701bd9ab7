/*
 * Shows a single-component picker over a list of strings inside a given controller's view, and can
 * optionally close it on a tap anywhere in that view. Popup first removes any earlier placement,
 * then adds the picker, fades it in when animated, and centres it horizontally. Remove takes the
 * picker off its superview and reports any exception to the metrics service instead of throwing.
 */
using System;
using System.Collections.Generic;
using CoreGraphics;
using UIKit;
using System.Runtime.CompilerServices;

namespace Pelvedor
{
	internal class DWPickerWheel
	{
		DWPickerViewModel model;
		UIPickerView picker;
		UIGestureRecognizer removeGesture;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public DWPickerWheel(IList<string> options, Action<int, string> OnSelect, int selected)
		{
			model = new DWPickerViewModel(options, OnSelect);

			//This gets the picker in full screen width, cant be modded for dynamic width		
			var pickerViewController = new UIPickerViewController();
			pickerViewController.Picker = new UIPickerView();
			picker = pickerViewController.Picker;
			picker.Model = model;

			removeGesture = new UITapGestureRecognizer(el =>
			{
				Remove(true);
			})
			{
				// Lets the tap also reach the views underneath, so closing the picker does not
				// swallow the touch.
				CancelsTouchesInView = false
			};
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal void Remove(bool animated)
		{
			if (picker == null)
			{
				return;
			}
			
			try {
				picker.RemoveFromSuperview();
			} catch (Exception e) {
				
				MetricsService.TrackError(e, new
				{
					Method = "DWPickerWheel.Remove(animated=" + animated + ")",
				});

			}
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal void Popup(UIViewController vc, bool animated, bool touchToGoAway)
		{

			// Detaches any earlier placement first, so a second Popup does not leave the picker
			// attached twice.
			Remove(animated);

			vc.View.AddSubview(picker);
			if (touchToGoAway)
				vc.View.AddGestureRecognizer(removeGesture);
			else if (removeGesture.View != null)
				removeGesture.View.RemoveGestureRecognizer(removeGesture);

			if (animated)
			{
				picker.Alpha = 0f;
				UIView.Animate(0.3, 0, UIViewAnimationOptions.TransitionCurlUp, ShowPicker, null);
			}

			picker.Center = new CGPoint(vc.View.Frame.GetMidX(), picker.Frame.GetMidY());
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		void ShowPicker() {
			picker.Alpha = 1f;
		}
	}
}
