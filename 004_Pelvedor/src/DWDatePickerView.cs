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

		IControlDataBinding dataBinding;

		IControlDataBinding DataBinding
		{
			get { return dataBinding; }
			set
			{
				dataBinding = value;
				Binding = value;
			}
		}

		/// <summary>
		/// Raised when editing of the field begins and ends.
		/// </summary>
		event EventHandler OnBeginEdit;
		event EventHandler OnEndEdit;

		bool treatedAsLoneView;
		bool toolbarHidden;

		/// <summary>
		/// Hiding the toolbar removes the accessory view above the picker.
		/// </summary>
		internal bool ToolbarHidden
		{
			set
			{
				toolbarHidden = value;
				if (value)
					InputAccessoryView = null;
			}
		}

		/// <summary>
		/// The theme is applied to a picker on a sub page only when this is set.
		/// </summary>
		internal bool ForceUseStyleEvenOnSubPage { get; set; }

		/// <summary>
		/// The format of the date written to the binding; null writes the DateTime itself.
		/// </summary>
		internal string OutputFormat { get; set; }

		/// <summary>
		/// The format of the date shown in the field, as StringFormat.
		/// </summary>
		internal string DisplayFormatPattern
		{
			set
			{
				stringFormat = value;
			}
		}

		/// <summary>
		/// True when the field sits on the screen at the root of its navigation stack.
		/// </summary>
		bool IsOnMainPage
		{
			get
			{
				for (UIResponder responder = this; responder != null; responder = responder.NextResponder)
				{
					var controller = responder as UIViewController;
					if (controller != null)
						return controller.NavigationController == null || controller.NavigationController.ViewControllers.Length == 0 || controller.NavigationController.ViewControllers[0] == controller;
				}
				return false;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void InitAppStyling() {
			// Theme values apply only on the main page unless ForceUseStyleEvenOnSubPage is set;
			// otherwise the field keeps its default look.
			if (!IsOnMainPage && !ForceUseStyleEvenOnSubPage)
				return;
			
			BorderStyle = UITextBorderStyle.RoundedRect;

			TextColor = Theme.TextEntryColor;

			datePicker.TintColor = Theme.LinkColor;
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
			if (DataBinding == null)
				return;
			if (hasValue && OutputFormat != null)
				DataBinding.Value = ((DateTime)datePicker.Date).ToString(OutputFormat);
			else
				DataBinding.Value = hasValue ? (DateTime)datePicker.Date : (DateTime?) null;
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
				TextColor = Theme.TextEntryColor;
			};

			EditingDidBegin += (sender, args) =>
			{
				EditingDidBegin -= OnBeginEdit;
			};

			// hasValue stays false until a date is set or picked, so UpdateValue writes null for an
			// untouched field.
			datePicker.ValueChanged += (sender, args) => hasValue = true;
			if (!hasValue)
			{
				OnTextChanged(this, null);
			}
			else
			{
				hasValue = true;
			}
			TextColor = Theme.TextEntryColor;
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

		/// <summary>
		/// The mode by name ("Date", "Time", "DateAndTime" or "DateTime", "CountDownTimer") or by
		/// number; anything else leaves the mode as it is.
		/// </summary>
		public string Mode
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				UIDatePickerMode mode;
				if (string.Equals(value, "DateTime", StringComparison.OrdinalIgnoreCase))
					datePicker.Mode = UIDatePickerMode.DateAndTime;
				else if (Enum.TryParse(value, true, out mode))
					datePicker.Mode = mode;
			}
		}

		/// <summary>
		/// A change of the picker marks the field as having a value and shows the new date.
		/// </summary>
		void OnTextChanged(object sender, EventArgs e)
		{
			if (sender == datePicker)
				hasValue = true;
			UpdateText(sender, e);
		}

		/// <summary>
		/// An elapsed time as hours and minutes, e.g. "1 h 30 min" or "45 min".
		/// </summary>
		static string PrettyPrintStopwatch(TimeSpan span)
		{
			var hours = (int)span.TotalHours;
			return hours > 0 ? string.Format("{0} h {1} min", hours, span.Minutes) : string.Format("{0} min", span.Minutes);
		}

		protected override void HandleEditingDidEnd(object sender, EventArgs e)
		{
			base.HandleEditingDidEnd(sender, e);
			OnEndEdit?.Invoke(sender, e);
		}




		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void HandleEditingDidBegin(object sender, EventArgs e)
		{
			base.HandleEditingDidBegin(sender, e);
			OnBeginEdit?.Invoke(sender, e);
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
				datePicker.ValueChanged += (sender, args) => value((DateTime)datePicker.Date);
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			remove
			{
				throw new InvalidOperationException("Happy to add one, but we need to unhook our listener.  Please do that yourself.");
			}
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		void UpdateText(object s, EventArgs e) {
			if (datePicker.Date == null) {
				Text = string.Empty;
				return;
			}
			if (datePicker.Mode == UIDatePickerMode.Time) {
				// In Time mode the date is shown as an elapsed span from 1970-01-01, e.g. a picker
				// date of 1970-01-01 01:30 shows as a 1 h 30 min span.
				Text = PrettyPrintStopwatch((DateTime)datePicker.Date - new DateTime(1970, 1, 1));
			} else {
				var date = (DateTime)datePicker.Date;
				// A null StringFormat falls back to short date plus short time, separated by a
				// space.
				if (stringFormat == null) {
					Text = String.Format("{0} {1}", date.ToShortDateString(), date.ToShortTimeString());
				} else {
					Text = date.ToString(stringFormat);
				}
			}
			TextColor = Theme.TextEntryColor;
		}
	}
}
