/*
 * Shows a picker over dictionary keys of type T, docked at the bottom of a controller's view under
 * a themed bar with a Done button. The keyed constructor copies keys and labels into parallel
 * lists in the dictionary's enumeration order, so a row index maps back to its key. The model
 * callback reports the key and label and unhides the button. Popup builds the bar, button and
 * placement every time and subscribes to keyboard-show notifications so that both can be lifted
 * above the keyboard. Remove unsubscribes, detaches the views and clears the bar and button. Popup
 * reads the theme, so it must be set first.
 */
using System;
using System.Collections.Generic;
using CoreGraphics;
using Foundation;
using UIKit;
using Pelvedor.DataModel;
using System.Runtime.CompilerServices;

namespace Pelvedor
{
	internal class DWPickerWheel<T>
	{

		DWPickerViewModel model;
		UIPickerView picker;
		UIView view;
		NSObject keyboardWillShowNotification;
		BaseView owner;

		Style _Theme;
		internal Style Theme
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_Theme = value;
				// Restyles the Done button and the bar only if a Popup has already created them;
				// otherwise Popup applies the stored theme when it builds them.
				if (button != null)
				{
					value.Picker.DoneButton.Label.Switch(
						x => button.SetTitle(x, UIControlState.Normal)
					);
					value.Picker.DoneButton.Font.Switch(
						x => button.Font = x.ToFont()
					);
					value.Picker.DoneButton.TextColor.Switch(
						x => button.SetTitleColor(x.ToColor(), UIControlState.Normal)
					);
				}
				if(view != null)
				{
					view.BackgroundColor = value.Picker.TabColor.ToColor();
				}
			}
		}

		UIButton button;

		UIGestureRecognizer removeGesture;

		/// <summary>
		/// A wheel of the numbers of its data source (DataSource), the first selected.
		/// </summary>
		public DWPickerWheel()
		{
			keyList = new List<T> ();
			picker = new UIPickerView();
		}

		/// <summary>
		/// The numbers the wheel offers; DataProvider gives the number of a row.
		/// </summary>
		internal IntDataSource DataSource { get; set; }

		internal IntDataSource DataProvider { get { return DataSource; } }

		/// <summary>
		/// The rows selected (one a component).
		/// </summary>
		internal IEnumerable<int> SelectedIndexes { get { yield return selectedIndex; } }

		/// <summary>
		/// Only stored: SelectedIndexes yields exactly this one value, and SelectIndex does not
		/// move the wheel.
		/// </summary>
		int selectedIndex;

		/// <summary>
		/// The row is selected.
		/// </summary>
		internal void SelectIndex(int index)
		{
			selectedIndex = index;
		}

		/// <summary>
		/// The view behind the wheel.
		/// </summary>
		internal void SetBackgroundView(UIView backgroundView)
		{
			view = backgroundView;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public DWPickerWheel(Dictionary<T, string> options, Action<T, string> OnSelect, T selected)
		{

			keyList = new List<T> ();
			var optionsList = new List<string> ();

			// Keys and labels are copied in a single pass, so keyList[i] and optionsList[i] always
			// come from the same entry.
			foreach (var key in options.Keys) {
				keyList.Add (key);
				optionsList.Add (options [key]);
			}

			model = new DWPickerViewModel (optionsList, (int row, string s) => {
				if(button != null) {
					button.Hidden=false;
				}
				// Reports the key at the selected row together with its label, looked up again in
				// the dictionary.
				if (keyList.Count > row) {
					OnSelect (keyList [row], options [keyList [row]]);
				}
			}){
				// _Theme is still null while the constructor runs, so the model gets no theme
				// here.
				Theme = _Theme
			};

			//This gets the picker in full screen width, cant be modded for dynamic width		
			var pickerViewController = new UIPickerViewController();
			picker = new UIPickerView();
			pickerViewController.Picker = picker;


			picker.Model = model;

			if(selected != null) {
				// Passes the index; a selected value that is missing from the keys gives
				// an index of -1.
				var n = keyList.IndexOf (selected);
				picker.Select(n, 0, true);
			}
			removeGesture = new UITapGestureRecognizer(el =>
			{
				Remove(true);
			})
			{
				CancelsTouchesInView=false
			};
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal void Select(T selectedValue, bool animated) {
			// IndexOf gives -1 for a value that is not among the keys, and that index is passed on
			// unchanged.
			var index = keyList.IndexOf (selectedValue);
			picker.Select(index, 0, animated);
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal void Remove(bool animated)
		{
			// Unsubscribes first, even when there is no picker, so each Popup's fresh subscription
			// replaces the previous one.
			if (keyboardWillShowNotification != null) {
				NSNotificationCenter.DefaultCenter.RemoveObserver(keyboardWillShowNotification);
			}
			if (picker == null)
			{
				return;
			}
			
			try {
				picker.RemoveFromSuperview();
				if(view != null)
				view.RemoveFromSuperview();

				if(button != null)
					button.RemoveFromSuperview();
			} catch (Exception e) {
				
				MetricsService.TrackError(e, new
				{
					Method = "DWPickerWheel.Remove(animated=" + animated + ")",
				});

			} finally {
				// The finally block clears the bar and button even when removal throws, so the
				// Theme setter no longer restyles detached views.
				view = null;
				button = null;
			}
		}

		public bool Visible 
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get {
				// Visible means the picker is currently attached to some superview.
				return picker != null && picker.Superview != null;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void HandleKeyboardWillShowNotification (NSNotification notification)
		{
			// Reads the keyboard's end frame; only its height is used.
			var keyboardFrameBegin = (NSValue)notification.UserInfo.ObjectForKey(UIKeyboard.FrameEndUserInfoKey);
			var keyboardFrame = keyboardFrameBegin.CGRectValue;
			var currentHeight = picker.Frame.Height;
			// A picker that has not been laid out yet (height 0) is left where it is.
			if (currentHeight == 0)
				return;
			// The height needed for the picker plus the bar plus a 5-point gap.
			var fullheight = currentHeight + view.Frame.Height + 5;
			var screenHeight = UIScreen.MainScreen.Bounds.Height;
			// Take screen 800, keyboard 300, picker 216 and bar 30. Then fullheight is 251, which
			// fits in the 500 points above the keyboard, so the else branch places the picker at
			// y=284 and the bar directly above it at y=254. Otherwise the bar sits fullheight
			// above the keyboard and the picker 5 points below the bar.
			if (screenHeight - keyboardFrame.Height < fullheight)
			{
				view.Frame = new CGRect(view.Frame.X, screenHeight - keyboardFrame.Height - fullheight, view.Frame.Width, view.Frame.Height);
				picker.Frame = new CGRect(picker.Frame.X, view.Frame.GetMaxY() + 5, picker.Frame.Width, picker.Frame.Height);
			}
			else
			{
				view.Frame = new CGRect(view.Frame.X, screenHeight - keyboardFrame.Height - picker.Frame.Height - view.Frame.Height, view.Frame.Width, view.Frame.Height);
				picker.Frame = new CGRect(picker.Frame.X, screenHeight - keyboardFrame.Height - picker.Frame.Height, picker.Frame.Width, picker.Frame.Height);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal void Popup(UIViewController vc, bool animated, bool touchToGoAway)
		{

			// Clears any earlier bar, button and subscription so that repeated Popups do not stack
			// views.
			Remove(animated);

			keyboardWillShowNotification = NSNotificationCenter.DefaultCenter.AddObserver(UIKeyboard.WillShowNotification, HandleKeyboardWillShowNotification);
			var padding = 7f;
			var menubarheight = 30f;
			var screenHeight = UIScreen.MainScreen.Bounds.Height;

			// For a 216-point picker on an 800-point screen, fullheight is 253, so the bar sits at
			// y=547 and the picker at y=584, leaving a 7-point gap between them.
			var fullheight = picker.Frame.Height + menubarheight + padding;
			view = new UIView(new CGRect(0,
					screenHeight - fullheight,
					vc.View.Frame.Width,
					menubarheight));
				
		    view.Tag = (int)HardcodedValues.ButtonKeyboardViewTag;
			view.BackgroundColor = _Theme.Picker.TabColor.ToColor();
			var layout = new CGRect (0,
				screenHeight  - picker.Frame.Height,
				vc.View.Frame.Width,
				picker.Frame.Height);
			
			picker.Frame = layout;

			vc.View.AddSubview (view);
			vc.View.AddSubview(picker);
			if (touchToGoAway)
				vc.View.AddGestureRecognizer(removeGesture);
			else if (removeGesture.View != null)
				removeGesture.View.RemoveGestureRecognizer(removeGesture);

			var w = 50f;
			// Starts 85 points in from the bar's right edge and 3 points down; SizeToFit below
			// then sets its size from the themed title and font.
			button = new UIButton(new CGRect(view.Frame.GetMaxX() - w - padding * 5, padding - 4, w + 10, menubarheight - padding * 2));

			_Theme.Picker.DoneButton.Label.Switch(
				x => button.SetTitle(x, UIControlState.Normal)
			);

			_Theme.Picker.DoneButton.Font.Switch(
				 x => button.Font = x.ToFont()
			 );


			_Theme.Picker.DoneButton.TextColor.Switch(
				 x => button.SetTitleColor(x.ToColor(), UIControlState.Normal)
			 );

			button.SizeToFit();
			view.AddSubview(button);

			// Done only removes the picker and its bar; it does not trigger any extra selection
			// callback.
			button.TouchUpInside += (sender, args) =>
			{
				Remove(true);
			};
		}


		List<T> keyList;		
		[MethodImpl(MethodImplOptions.NoInlining)]
		void AnimationDone() {

		}
	}
}
