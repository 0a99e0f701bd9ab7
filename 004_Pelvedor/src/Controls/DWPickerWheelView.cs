/*
 * A text field whose input view is a UIPickerView wheel instead of the keyboard, so choosing a row
 * puts that item's text into the field. SetItems copies the items into a read-only list, and the
 * wheel reloads on the main thread. The picker's data source receives this view and
 * HandleSelectedItemChanged, and its delegate receives this view; each row selection then goes
 * through SelectItemAtIndex. That method stores the item, shows its text and calls OnSelect. All
 * shown text comes from one converter, which defaults to ToString with an empty string for null.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using CoreGraphics;
using Foundation;
using ObjCRuntime;
using UIKit;
using Pelvedor.DataModel;

namespace Pelvedor.Controls
{
	[Preserve(AllMembers = true)]
	internal class DWPickerWheelView : DWTextField, IApplyTheme
	{		
		private UIPickerView picker;
		private ReadOnlyCollection<object> items;
		private object selectedItem;
		private WSInputParameter parameterBinding;

		private Func<object, object, bool> compareExpression;

		/// <summary>
		/// Default text for an item: empty for null, otherwise ToString; ItemToStringConverter
		/// replaces it.
		/// </summary>
		private Func<object, string> _itemToStringConverter = (item) => {
			if (item == null) {
				return String.Empty;
			}
			return item.ToString ();
		};

		private Func<object, string> _itemToValueConverter;

		private Action<object> _onSelect;

		// Constructor
		public DWPickerWheelView(CGRect frame) : base(frame)
		{
			Initialize();
		}
		
		// Constructor
		public DWPickerWheelView(IControlDataBinding binding)
		{
			Initialize();
			this.Binding = binding;
		}
		
		// Constructor
		public DWPickerWheelView(IControlDataBinding binding, CGRect frame) : base(frame)
		{
			this.Binding = binding;
			Initialize();
		}
		
		// Constructor
		public DWPickerWheelView(IntPtr ptr) : base(ptr)
		{
		    this.Initialize();
		}

		protected override void HandleEditingDidBegin (object sender, EventArgs e)
		{
			// With an empty field and at least one item, the first row is chosen as soon as
			// editing begins, so OnSelect fires even if the wheel is never turned. items is
			// checked first because the Items getter wraps it in a new ReadOnlyCollection, which
			// throws on null.
			if (string.IsNullOrEmpty(this.Text) && items != null && this.Items.Count > 0) {
				SelectItemAtIndex (0);
			}
		}

		void HandleSelectedItemChanged (int rowIndex, string selectedValue)
		{
			// selectedValue is not used; the row index alone picks the item from items.
			this.SelectItemAtIndex (rowIndex);
		}

		public void ApplyTheme ()
		{
			this.BorderStyle = UITextBorderStyle.RoundedRect;
			this.BackgroundColor = DWApp.AppTheme.BlockBackgroundColor;
		    this.TextColor = DWApp.AppTheme.BlockTextColor;
		    this.Font = DWApp.AppTheme.BlockFont;
		}

		// ========================================
		// Properties
		// ========================================
		
		internal Func<object, object, bool> CompareExpression {
			set { this.compareExpression = value; }
		}

		internal Func<object, string> ItemToStringConverter {
			set { _itemToStringConverter = value; }
		}

		internal Func<object, string> ItemToValueConverter {
			set { _itemToValueConverter = value; }
		}

		internal ReadOnlyCollection<object> Items {
			// Each read builds a new read-only wrapper around the stored list.
			get { return new ReadOnlyCollection<object> (items); }
		}

		internal Action<object> OnSelect {
			set { _onSelect = value; }
		}

		internal object SelectedItem {
			set {
				selectedItem = value;
				// Only the field's text changes here: the wheel does not move and OnSelect is not
				// called.
				SetText(selectedItem != null ? _itemToStringConverter(selectedItem) : "");
			}
		}

		// Constructor
		public DWPickerWheelView () : base()
		{
			Initialize ();
		}

		protected virtual void Initialize ()
		{
			InitializeControl ();
			this.ApplyTheme ();
		}

		protected void NotifyItemsChanged ()
		{
			// The reload is queued through DWApp.ExecuteOnMainThreadAsync because reloading the
			// picker is UIKit work.
			DWApp.ExecuteOnMainThreadAsync (() => {
				NotifyItemsChangedInternal ();
			});			
		}

		internal virtual void SetItems (IEnumerable<object> items)
		{
			// ToList copies the sequence, so later changes to the caller's collection do not reach
			// the wheel; null clears the items.
			this.items = (items != null) ? items.ToList ().AsReadOnly () : null;
			this.NotifyItemsChanged ();
		}
		
		void InitializeControl ()
		{
			CGRect pickerFrame = new CGRect (0, 0, 320, 320);
			picker = new UIPickerView (pickerFrame);
			picker.DataSource = new DWPickerWheelViewDataSource(this, HandleSelectedItemChanged);
			picker.Delegate = new DWPickerWheelViewDelegate(this);
            picker.ShowSelectionIndicator = true;
            // As the InputView, the wheel replaces the keyboard when the field becomes first
            // responder.
            this.InputView = picker;
			this.Text = String.Empty;
		}
		
		void NotifyItemsChangedInternal ()
		{
			// A null or empty list skips the reload, so the wheel keeps the rows it last showed.
			if ((items != null) && items.Count > 0) {
				picker.ReloadAllComponents ();
			}
		}

		void SelectItemAtIndex (int index)
		{
			// index must lie within items; the row index from the wheel gives that.
			selectedItem = items[index];
			SetText (_itemToStringConverter(selectedItem));
			if (_onSelect != null) {
				_onSelect(selectedItem);
			}
		}
		
		void SetText(string text)
		{
		    // Null becomes an empty string.
		    text = String.IsNullOrEmpty(text) ? "" : text;
            this.Text = text;
		}

		/// <summary>
		/// The number of items the wheel shows; none before they are set.
		/// </summary>
		internal int ItemCount {
			get { return items == null ? 0 : items.Count; }
		}

		/// <summary>
		/// The text of the item in the row, as the field shows it.
		/// </summary>
		internal string TitleOf (int row)
		{
			// The same converter as the field's text, so a row and the text it produces when
			// selected always match.
			return _itemToStringConverter (items [row]);
		}
	}	
}
