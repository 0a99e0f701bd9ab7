// Stand-in of the iOS SDK: a picker view keeps its model (or data source and delegate) and the selected row
// of each component. Select sets a row as code does on iOS (no Selected call); ChooseRow is a person turning
// the wheel: it sets the row and calls the delegate's Selected.
using System;
using System.Collections.Generic;
using System.Linq;
using CoreGraphics;
using Foundation;

namespace UIKit
{
	public interface IUIPickerViewDataSource { }
	public interface IUIPickerViewDelegate { }

	public abstract class UIPickerViewDataSource : NSObject, IUIPickerViewDataSource
	{
		protected UIPickerViewDataSource () { }
		protected internal UIPickerViewDataSource (IntPtr handle) : base (handle) { }

		public abstract nint GetComponentCount (UIPickerView pickerView);
		public abstract nint GetRowsInComponent (UIPickerView pickerView, nint component);
	}

	public class UIPickerViewDelegate : NSObject, IUIPickerViewDelegate
	{
		public UIPickerViewDelegate () { }
		protected internal UIPickerViewDelegate (IntPtr handle) : base (handle) { }

		public virtual string GetTitle (UIPickerView pickerView, nint row, nint component) => null;
		public virtual UIView GetView (UIPickerView pickerView, nint row, nint component, UIView view) => null;
		public virtual nfloat GetRowHeight (UIPickerView pickerView, nint component) => 32;
		public virtual nfloat GetComponentWidth (UIPickerView pickerView, nint component) => pickerView.Bounds.Width;
		public virtual void Selected (UIPickerView pickerView, nint row, nint component) { }
	}

	public class UIPickerViewModel : NSObject, IUIPickerViewDataSource, IUIPickerViewDelegate
	{
		public UIPickerViewModel () { }
		protected internal UIPickerViewModel (IntPtr handle) : base (handle) { }

		public virtual nint GetComponentCount (UIPickerView pickerView) => 1;
		public virtual nint GetRowsInComponent (UIPickerView pickerView, nint component) => 0;
		public virtual string GetTitle (UIPickerView pickerView, nint row, nint component) => null;
		public virtual UIView GetView (UIPickerView pickerView, nint row, nint component, UIView view) => null;
		public virtual nfloat GetRowHeight (UIPickerView pickerView, nint component) => 32;
		public virtual nfloat GetComponentWidth (UIPickerView pickerView, nint component) => pickerView.Bounds.Width;
		public virtual void Selected (UIPickerView pickerView, nint row, nint component) { }
	}

	public class UIPickerView : UIView
	{
		readonly Dictionary<nint, nint> selected = new Dictionary<nint, nint> ();

		public UIPickerView () : this (new CGRect (0, 0, 320, 216)) { }
		public UIPickerView (CGRect frame) : base (frame) { }
		public UIPickerView (NSCoder coder) : base (coder) { }
		protected internal UIPickerView (IntPtr handle) : base (handle) { }

		public virtual NSObject WeakDataSource { get; set; }
		public virtual NSObject WeakDelegate { get; set; }
		public virtual IUIPickerViewDataSource DataSource { get => WeakDataSource as IUIPickerViewDataSource; set => WeakDataSource = value as NSObject; }
		public virtual IUIPickerViewDelegate Delegate { get => WeakDelegate as IUIPickerViewDelegate; set => WeakDelegate = value as NSObject; }

		public virtual UIPickerViewModel Model {
			get => WeakDelegate as UIPickerViewModel;
			set { WeakDataSource = value; WeakDelegate = value; }
		}

		public virtual bool ShowSelectionIndicator { get; set; }

		public virtual nint NumberOfComponents {
			get {
				if (WeakDataSource is UIPickerViewModel m)
					return m.GetComponentCount (this);
				if (WeakDataSource is UIPickerViewDataSource d)
					return d.GetComponentCount (this);
				return 0;
			}
		}

		public virtual nint RowsInComponent (nint component)
		{
			if (WeakDataSource is UIPickerViewModel m)
				return m.GetRowsInComponent (this, component);
			if (WeakDataSource is UIPickerViewDataSource d)
				return d.GetRowsInComponent (this, component);
			return 0;
		}

		public virtual void Select (nint row, nint component, bool animated) => selected [component] = row;

		public virtual void ReloadAllComponents () { }

		// A person turning the wheel to row in component.
		public virtual void ChooseRow (nint row, nint component)
		{
			Select (row, component, true);
			if (WeakDelegate is UIPickerViewModel m)
				m.Selected (this, row, component);
			else if (WeakDelegate is UIPickerViewDelegate d)
				d.Selected (this, row, component);
		}

		// The host's `pick TEXT=VALUE`: the field whose placeholder or text is TEXT and whose keyboard is a
		// picker opens it, and the person turns the wheel to the row titled VALUE.
		internal static string HostPick (string argument)
		{
			var eq = argument.IndexOf ('=');
			if (eq < 0)
				return "pick TEXT=VALUE";
			var text = argument.Substring (0, eq);
			var value = argument.Substring (eq + 1);
			var field = FieldsIn (UIApplication.SharedApplication?.KeyWindow)
				.LastOrDefault (f => (f.Placeholder == text || f.Text == text) && f.InputView is UIPickerView);
			if (field == null)
				return "No picker field shows \"" + text + "\".";
			var picker = (UIPickerView) field.InputView;
			for (nint row = 0; row < picker.RowsInComponent (0); row++) {
				var title = picker.WeakDelegate is UIPickerViewModel m ? m.GetTitle (picker, row, 0)
					: (picker.WeakDelegate as UIPickerViewDelegate)?.GetTitle (picker, row, 0);
				if (title == value) {
					field.BecomeFirstResponder ();
					picker.ChooseRow (row, 0);
					field.ResignFirstResponder ();
					return null;
				}
			}
			return "The picker of \"" + text + "\" has no row \"" + value + "\".";
		}

		static IEnumerable<UITextField> FieldsIn (UIView view)
		{
			if (view == null || view.Hidden)
				yield break;
			if (view is UITextField field)
				yield return field;
			foreach (var child in view.Subviews)
				foreach (var found in FieldsIn (child))
					yield return found;
		}
	}
}
