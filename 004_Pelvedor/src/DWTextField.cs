/*
 * A text field tied to an IControlDataBinding that keeps its text in step with the bound value and
 * reports validity. Editing events, IsRequired and bound values all pass through
 * UpdateControlValidState. It checks required input and, for the "phone", "email", "url" and
 * "weblink" data types, the text's format, then writes the result into binding.Valid and draws or
 * clears a red border. Assigning Binding disables editing for one-way bindings, copies the
 * parameter binding from an enclosing template field or table cell and sets the placeholder from
 * ApplicationItem.Parameters[19]. Reset clears the field and posts a refresh notification.
 */
using System;
using Pelvedor.DataModel;
using UIKit;
using Foundation;
using System.Diagnostics;
using CoreGraphics;
using System.Drawing;

namespace Pelvedor
{
	[Preserve (AllMembers = true)]
	internal partial class DWTextField : UITextField, ILayoutTemplateControl, IInputControl, IApplyTheme
	{
		bool borderless;
		CGColor originalColor;
		Style style;

		public DWPadding TextRectPadding;
		/// <summary>
		/// Both editing handlers set this to true, and nothing here sets it back to false.
		/// </summary>
		public bool StartedEditing;
		public AMSize? DeclaredSize { get; set; }

		static UIFont TextDefaultFont
		{
			// Each read creates a new 17pt system font.
			get { return UIFont.SystemFontOfSize (17); }
		}

		/// <summary>
		/// The nearest enclosing template field or table cell, else the superview.
		/// </summary>
		UIView Parent
		{
			get
			{
				// The walk climbs the ancestors; for a field inside a plain view inside a table
				// cell it returns the cell. With no such ancestor it returns the direct superview,
				// which may be null.
				for (var view = Superview; view != null; view = view.Superview)
					if (view is DWTemplateField || view is UITableViewCell)
						return view;
				return Superview;
			}
		}

		UIImage oldBackground;

		public UIImage ActiveBackground
		{
			set
			{
				activeBackground = value;
			}
		}
		UIImage activeBackground;

		/// <summary>
		/// The IntPtr and CGRect constructors skip Setup, so these fields have no editing handlers
		/// and no padding object.
		/// </summary>
		public DWTextField (IntPtr ptr) : base (ptr)
		{
		}

		public DWTextField ()
		{
			Setup ();
		}

		public DWTextField (IControlDataBinding dataBinding)
		{
			Setup ();
			Binding = dataBinding;

		}

		public DWTextField (Style style)
		{
			// The style must be assigned before Setup, because Setup reads it.
			this.style = style;
			Setup ();
		}

		public DWTextField (CGRect rect) : base (rect)
		{
		}

		public DWTextField (IControlDataBinding dataBinding, CGRect frame)
		{
			Setup ();
			Binding = dataBinding;
			Frame = frame;
		}

		void Setup ()
		{
			SecureTextEntry = false;
			EditingDidBegin += HandleEditingDidBegin;
			EditingDidEnd += HandleEditingDidEnd;
			ValueChanged += HandleValueChanged;
			TextRectPadding = new DWPadding (0, 0, 0, 0);
			if (style != null)
			{
				TextColor = this.style.TextEntryColor ?? TextColor;
				Font = TextDefaultFont;
			}

			if (TextColor != null)
				originalColor = TextColor.CGColor;
		}

		protected virtual void HandleEditingDidBegin (object sender, EventArgs e)
		{
			StartedEditing = true;
			// The resting background is saved on begin and restored on end; a null
			// activeBackground shows no background while editing.
			oldBackground = Background;
			Background = activeBackground;
			UpdateControlValidState (true);
		}

		protected virtual void HandleEditingDidEnd (object sender, EventArgs e)
		{
			StartedEditing = true;
			Background = oldBackground;
			UpdateControlValidState (true);
		}

		protected virtual void HandleValueChanged (object sender, EventArgs e)
		{
			UpdateControlValidState (true);
		}

		[BackwardsCompatibility ("6.0", "7.0")]
		public void SetIndicatorColor (UIColor color)
		{
			TextColor = color;
		}

		public void SetPlaceholderColor (UIColor color)
		{
			// This uses the current placeholder text, so the placeholder has to be set first.
			AttributedPlaceholder = new NSAttributedString (Placeholder, foregroundColor: color);
		}

		DataModel.WSInputParameter parameterBinding;
		public DataModel.WSInputParameter ParameterBinding
		{
			get
			{
				return parameterBinding;
			}
			set
			{
				parameterBinding = value;
			}
		}
		protected IControlDataBinding binding;

		public IControlDataBinding Binding
		{
			get { return binding; }
			set
			{
				binding = value;
				// The binding is stored even when the runtime-glue setting is on, but all setup
				// below is then skipped.
				if (Settings.RuntimeInterfaceBuilderGlue)
					return;
				if (originalColor == null)
				{
					originalColor = TextColor.CGColor;
				}
				if (binding.BindingType == DataBindingType.OneWay)
					Enabled = false;
				// Parent walks the view tree, so the field must already be in its hierarchy for
				// these values to be copied.
				if (Parent != null && Parent is DWTemplateField)
				{
					var tem = Parent as DWTemplateField;
					parameterBinding = tem.ParameterBinding;
					IsRequired = tem.IsRequired;
				}
				else if (Parent != null && Parent is UITableViewCell && Superview is UITableView)
				{
					// The enclosing cell is cast to IInputContainer, and the first input control's
					// parameter binding is used.
					var tem = (Parent as IInputContainer).InputControls;
					if (tem != null && tem.Count > 0)
						parameterBinding = tem[0].ParameterBinding;
					
				}
				string placeholder = ApplicationItem.Parameters [19];
				if (placeholder != null)
					placeholder = placeholder.Replace ("${$Column}", GetType ().Name);
				Placeholder = placeholder ?? "TextField";
			}
		}
		
		public object Value
		{
			set
			{
				// boundValue is shown only when the binding has no value and the text is empty;
				// e.g. a null binding value, empty text and a boundValue of 42 give the text "42".
				boundValue = value;
				UpdateControlFromBinding ();
			}
		}
		
		object boundValue;
		bool isRequired;

		public string DataType
		{
			set
			{
				dataType = value;
			}
		}
		string dataType;

		public bool IsRequired
		{
			set
			{
				isRequired = value;
				UpdateControlValidState (true);
			}
		}

		public void Bind ()
		{
			UpdateControlFromBinding ();
		}

		internal void SetText (string text)
		{
			// Null text falls back to boundValue's text, then to an empty string.
			if (text != null)
				Text = text;
			else if (boundValue != null)
				Text = boundValue.ToString ();
			else
				Text = string.Empty;
		}
		
		public virtual void Reset ()
		{
			Debug.WriteLine (binding.ControllerId + ": Reset");
			ResetInternal ();
			NSObject notificationDataNew = this;
			// The binding, its action binding and RefreshAfterCompletion must all be non-null. The
			// notification is named "ucrefresh_" plus the GUID and carries this field as its
			// object.
			string invBtnGuid = binding.ControllerActionBinding.RefreshAfterCompletion.InvalidateBtnGUID;
			NSNotificationCenter.DefaultCenter.PostNotificationName ("ucrefresh_" + invBtnGuid, notificationDataNew);
		}

		/// <summary>
		/// The bound value as text when the binding holds one, else the typed text; null when empty.
		/// </summary>
		string GetValue ()
		{
			// A non-null bound value wins over typed text.
			if (binding != null && binding.Value != null)
				return binding.Value.ToString ();
			return string.IsNullOrEmpty (Text) ? null : Text;
		}

		/// <summary>
		/// Marks an invalid field with a red border and restores the plain border once valid.
		/// </summary>
		void DataSourceUpdated (bool invalid)
		{
			Layer.BorderColor = invalid ? UIColor.Red.CGColor : null;
			Layer.BorderWidth = invalid ? 1 : 0;
		}

		public void SetPlaceholder (string placeholder)
		{
			Placeholder = (placeholder != null) ? placeholder.Replace ("${$Column}", GetType ().Name) : "";
		}

		void UpdateControlValidState (bool controlIsValid)
		{
			if (isRequired)
			{ 
				// A required field is valid only when GetValue yields at least one character.
				string value = GetValue () ?? string.Empty;
				controlIsValid = value.Length > 0;
			}
			// Format checks run only while the field still counts as valid and has text; Text must
			// be non-null here.
			if (controlIsValid && !string.IsNullOrEmpty (dataType))
			{
				if (dataType == "phone" && Text.Length > 0)
				{
					var phoneValidator = new Validation ("[phone(us)]");
					UserNotification tin = new UserNotification (phoneValidator.GetErrors (Text).Count <= 0);
					controlIsValid = tin.Result;
				}
				else if (dataType == "email" && Text.Length > 0)
				{
					IValidator emailValidator = new EmailValidator ();
					UserNotification tin = new UserNotification (emailValidator.Validate (Text));
					controlIsValid = tin.Result;
				}
				else if ((dataType == "url" || dataType == "weblink") && Text.Length > 0)
				{
					var urlValidator = new Validation ("url");
					UserNotification tin = new UserNotification (urlValidator.GetErrors (Text).Count <= 0);
					controlIsValid = tin.Result;
				}
			}
			// binding.Valid receives the negation of controlIsValid, and the border is redrawn
			// only when that stored flag changes. For example, an empty required field sets Valid
			// to true and shows the red border.
			if (binding != null && binding.Valid != !controlIsValid)
			{
				binding.Valid = !controlIsValid;
				DataSourceUpdated (binding.Valid);
			}
		}

		void UpdateControlFromBinding ()
		{
			Debug.WriteLine ("UpdateControlFromBinding");
			object value = GetValue ();
			if (value != null)
			{
				// Text is assigned only when it differs from the value.
				if (this.Text != value.ToString ())
					this.Text = value.ToString ();
			}
			else
			{
				if (boundValue != null)
					SetText (boundValue.ToString ());
				else
					this.Text = string.Empty;
			}
			UpdateControlValidState (false);
		}

		void ResetInternal ()
		{
			Debug.WriteLine ("ResetInternal");
			SetText (String.Empty);
			SetPlaceholderInternal ((ApplicationItem.Parameters [19] != null) ? ApplicationItem.Parameters [19].Replace ("${$Column}", GetType ().Name) : "");
			// The value left after the reset is recorded as the binding's original value.
			binding.Data.OrgValue = GetValue ();
		}

		void SetTextInternal (string text)
		{
			Debug.WriteLine ("SetTextInternal");
			// Colour and font are restored before the text is set.
			TextColor = originalColor != null ? UIColor.FromCGColor (originalColor) : UIColor.Black;
			Font = TextDefaultFont;
			SetText (text);
		}

		void SetPlaceholderInternal (string placeholder)
		{
			Debug.WriteLine ("SetPlaceholderInternal");
			TextColor = originalColor != null ? UIColor.FromCGColor (originalColor) : UIColor.Black;
			Font = TextDefaultFont;
			this.Placeholder = (placeholder != null) ? placeholder.Replace ("${$Column}", GetType ().Name) : "";
		}

		/// <summary>
		/// Raised when the link at the field's right end is tapped: the control set as its
		/// RightView, e.g. a "forgot password" button.
		/// </summary>
		internal event EventHandler LinkTaped;

		public override UIView RightView
		{
			get { return base.RightView; }
			set
			{
				// The link handler moves from the old control to the new one, so a replaced
				// control no longer raises LinkTaped; a view that is not a UIControl raises
				// nothing.
				var old = base.RightView as UIControl;
				if (old != null)
					old.TouchUpInside -= HandleLinkTouchUpInside;
				base.RightView = value;
				var link = value as UIControl;
				if (link != null)
					link.TouchUpInside += HandleLinkTouchUpInside;
			}
		}

		void HandleLinkTouchUpInside (object sender, EventArgs e)
		{
			var handler = LinkTaped;
			if (handler != null)
				handler (this, EventArgs.Empty);
		}

		public virtual void ApplyTheme ()
		{
			// With no style, the current colour and font are kept.
			var style = this.style;
			if (style != null)
			{
				TextColor = style.TextEntryColor ?? TextColor;
				Font = TextDefaultFont;
			}
		}

		/// <summary>
		/// The text changed (its EditingChanged).
		/// </summary>
		internal event EventHandler Changed
		{
			add { EditingChanged += value; }
			remove { EditingChanged -= value; }
		}

		/// <summary>
		/// Marks the field valid or not; an invalid field shows the message in its place.
		/// </summary>
		internal void SetValidation (bool valid, string message)
		{
			DataSourceUpdated (!valid);
			// The message replaces the placeholder, and a later valid call does not restore the
			// old one.
			if (!valid && message != null)
				Placeholder = message;
		}

		object IInputControl.Value {
			// Reports the same value the validation uses: the bound value first, else the
			// non-empty text.
			get { return GetValue (); }
		}

		/// <summary>
		/// The screen the field is shown on; null while it is on none.
		/// </summary>
		internal Scene Scene
		{
			get { return Scene.Of(this); }
		}

		IControlDataBinding IInputControl.Binding { get { return binding; } }

		Scene IInputControl.Scene { get { return Scene; } }
	}
}
