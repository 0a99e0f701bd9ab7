// Stand-in of the iOS SDK: a picker view keeps its model (or data source and delegate) and the selected row
// of each component. Select sets a row as code does on iOS (no Selected call); ChooseRow is a person turning
// the wheel: it sets the row and calls the delegate's Selected.
using System;
using System.Collections.Generic;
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
	}
}
