using System;
using CoreGraphics;
using Foundation;
using UIKit;
using Pelvedor.DataModel;
using System.Runtime.CompilerServices;

namespace Pelvedor
{
	/// <summary>
	/// A text field whose keyboard is replaced by a UIDatePicker while editing; the bound value is
	/// pushed back when editing ends.
	/// </summary>
	internal class DWDatePickerView : DWTextField
	{
		UIDatePicker datePicker = new UIDatePicker();

		bool hasValue;

		string stringFormat;

		[MethodImpl(MethodImplOptions.NoInlining)]
		void InitAppStyling() {
			// Theme values apply only on the main page unless ForceUseStyleEvenOnSubPage is set;
			// otherwise the field keeps its default look.
			if (!ParentPage.IsMainPage && !ForceUseStyleEvenOnSubPage)
				return;
			
			BorderStyle = Theme.FormElement.DatePickerViewBorderStyle;



			Theme.FormElement.DatePickerViewTextColor.Switch(
				 x => TextColor = x
			 );


			Theme.FormElement.DatePickerViewTintColor.Switch(
				 x => { datePicker.TintColor = x; }
			 );


			Theme.FormElement.DatePickerViewFont.Label.Switch(
				 x => Font = x.ToFont()
			 );


			Theme.FormElement.DatePickerViewBackgroundImage.Switch(
				 x => Background = x.AsIUIImage()
			 );

		}
		#region Constructors

		[MethodImpl(MethodImplOptions.NoInlining)]
		public DWDatePickerView(IControlDataBinding dataBinding)
		{
			DataBinding = dataBinding;
			Initialize();
		}



		[MethodImpl(MethodImplOptions.NoInlining)]
		public DWDatePickerView(IntPtr ptr) : base(ptr)
		{
			Initialize();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public DWDatePickerView(CGRect rect): base(rect)
		{
			Initialize();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public DWDatePickerView() : base()
		{
			Initialize();
		}

		#endregion

		public bool HasValue 
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get {
				return hasValue;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void UpdateValue() {
			// With no value set the binding receives null rather than the picker's current date,
			// so an untouched field reads as empty.
			DataBinding.Value = hasValue ? datePicker.Date.ToDateTime() : (DateTime?) null;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void Initialize()
		{
			InitAppStyling();

			EditingDidBegin += (sender, args) =>
			{
				
				HandleEditingDidBegin(sender, args);

			};

			EditingDidEnd += (object sender, EventArgs e) =>
			{
				UpdateValue();
				EditingDidEnd -= OnEndEdit;
				TextColor = Theme.FormElement.DatePickerViewTextColor.Selected.ToColor();
			};

			EditingDidBegin += (sender, args) =>
			{
				EditingDidBegin -= OnBeginEdit;
			};

			// When the picker already has a date, hasValue becomes true and UpdateValue will write
			// that date to the binding.
			if (datePicker.Date == null)
			{
				OnTextChanged(this, null);
			}
			else
			{
				hasValue = true;
			}
			TextColor = Theme.FormElement.DatePickerViewTextColor.Selected.ToColor();
			// UpdateText runs on end edit only until the first begin edit, which unhooks it again.
			OnEndEdit += UpdateText;
			OnBeginEdit += (sender, e) =>
			{
				OnEndEdit -= UpdateText;
			};
		}
				
		public UIDatePicker DatePicker
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return datePicker;
			}
		}
		public string StringFormat
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				stringFormat = value;
			}
		}
		/// <summary>
		/// Setting Date marks the field as having a value, so later UpdateValue calls write a date
		/// instead of null.
		/// </summary>
		public DateTime Date
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				hasValue = true;
				datePicker.Date = (NSDate)value;
				// This initial text uses the default local format; StringFormat only applies once
				// UpdateText runs.
				Text = value.ToLocalTime().ToString();
			}
		}

		public UIDatePickerMode Mode
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				datePicker.Mode = value;
			}
		}




		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void HandleEditingDidBegin(object sender, EventArgs e)
		{
			base.HandleEditingDidBegin(sender, e);
			// Each begin edit adds this handler again, so after several edits OnTextChanged runs
			// once per subscription.
			datePicker.ValueChanged += OnTextChanged;

			UIView oldKeyboardView = InputView;
			//If this is a disabled date picker, don't show the keyboard
			if (!Enabled)
				datePicker.UserInteractionEnabled = false;

			// Swapping InputView makes the picker appear in place of the keyboard.
			InputView = datePicker;

			//Hide the button above the keyboard
			treatedAsLoneView = true;
			ToolbarHidden = true;

			//Because nothing was hiding this keyboard view above the datepicker, do it here
			if (oldKeyboardView != null)
				oldKeyboardView.RemoveFromSuperview();
		}
		/// <summary>
		/// Subscribers wrap into an anonymous lambda on the picker, which is why removal throws
		/// instead of unhooking.
		/// </summary>
		public event Action<DateTime> OnValueChanged
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			add
			{
				datePicker.ValueChanged += (sender, args) => value(datePicker.Date.ToDateTime());
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			remove
			{
				throw new InvalidOperationException("Happy to add one, but we need to unhook our listener.  Please do that yourself.");
			}
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		void UpdateText(object s, EventArgs e) {
			if (datePicker.Mode == UIDatePickerMode.Time) {
				// In Time mode the date is shown as an elapsed span from 1970-01-01, e.g. a picker
				// date of 1970-01-01 01:30 shows as a 1 h 30 min span.
				Text = (datePicker.Date.ToDateTime() - new DateTime(1970, 1, 1)).PrettyPrintStopwatch();
			} else {
				var date = datePicker.Date.ToDateTime();
				// A null StringFormat falls back to short date plus short time, separated by a
				// space.
				if (stringFormat == null) {
					Text = String.Format("{0} {1}", date.ToShortDateString(), date.ToShortTimeString());
				} else {
					Text = date.ToString(stringFormat);
				}
			}
			TextColor = Theme.FormElement.DatePickerViewTextColor.Selected.ToColor();
		}
	}
}
