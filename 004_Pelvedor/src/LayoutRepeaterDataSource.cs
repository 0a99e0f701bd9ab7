/*
 * Repeats one item layout for every entry of a list and stacks the built copies inside a layout
 * view. Data comes in through SetData, either as a list given directly or as one read from a
 * context object by ReadItems using the repeater's binding path. SetData hands the rebuild to the
 * main thread, where UpdateData clears the old items and then builds, binds and keeps a
 * LayoutTemplate per entry. When selection is on, a tap on an item highlights it, clears the
 * others and raises OnSelectItem with its bound object.
 */
using System.Collections.Generic;

namespace Pelvedor {
	internal class LayoutRepeaterDataSource
	{
		#region Private Fields
		DWFrameLayout layoutView;
		LayoutDefinition layoutDefinition;
		List<CMSListContent> data = new List<CMSListContent> ();
		/// <summary>
		/// Holds the built templates in the same order as data; CellSelect walks this list to clear
		/// the other highlights.
		/// </summary>
		List<LayoutTemplate> templates = new List<LayoutTemplate> ();
		bool canSelect = false;
		string binderPath;
		#endregion

		#region Events

		public event System.Action<CMSListContent> OnSelectItem;

		#endregion

		#region Computed Properties

		public List<CMSListContent> Data { get { return data; } }

		/// <summary>
		/// The layout the items are built in, one below the other.
		/// </summary>
		public UIKit.UIView View { get { return layoutView; } }

		/// <summary>
		/// The binding of the list, e.g. "{Orders}"; null when the repeater names none.
		/// </summary>
		public Pelvedor.Expressions.IExpression Binder { get { return binderPath == null ? null : new TextTemplate (binderPath); } }

		/// <summary>
		/// The templates of the items, in order.
		/// </summary>
		public List<LayoutTemplate> Templates { get { return templates; } }

		#endregion

		#region Public Methods

		/// <summary>
		/// The data reference is stored at once, but building or clearing waits for the main
		/// thread, so Data can already hold the new list while the view still shows the old one.
		/// </summary>
		public void SetData (List<CMSListContent> data, bool measureOnly, Style style)
		{
			this.data = data;
			if (data.Count > 0) {
				layoutView.InvokeOnMainThread (() => UpdateData (measureOnly, style));
			} else {
				layoutView.InvokeOnMainThread (() => ClearItems ());
			}
		}

		/// <summary>
		/// The items the binding names in the data item (e.g. items='{Orders}' reads its field
		/// Orders): content items as they are, dictionaries as content items of their fields; a
		/// missing field or one that is no list gives no items.
		/// </summary>
		public List<CMSListContent> ReadItems (object context)
		{
			var items = new List<CMSListContent> ();
			// Strips braces and spaces, so "{ Orders.Lines }" becomes "Orders.Lines"; each dotted
			// name then goes one level deeper.
			var path = (binderPath ?? "").Trim ().TrimStart ('{').TrimEnd ('}').Trim ();
			object value = context;
			foreach (var name in path.Split ('.')) {
				if (value == null || name.Length == 0)
					break;
				// Content items and dictionaries are looked up by key, and any other object by a
				// public property of that name; a miss gives null and ends the walk.
				if (value is CMSListContent)
					value = ((CMSListContent)value) [name];
				else if (value is IDictionary<string, object>) {
					object field;
					value = ((IDictionary<string, object>)value).TryGetValue (name, out field) ? field : null;
				} else {
					var property = value.GetType ().GetProperty (name);
					value = property != null ? property.GetValue (value, null) : null;
				}
			}
			var list = value as System.Collections.IEnumerable;
			// Strings are enumerable but are not item lists. If value still equals context, the
			// path was empty, and the context itself is not taken as the list.
			if (list == null || value is string || value == context)
				return items;
			// Items of any other type are dropped.
			foreach (var item in list) {
				if (item is CMSListContent)
					items.Add ((CMSListContent)item);
				else if (item is Dictionary<string, string>)
					items.Add (new CMSListContent ((Dictionary<string, string>)item));
				else if (item is IDictionary<string, object>) {
					var content = new CMSListContent ();
					foreach (var field in (IDictionary<string, object>)item)
						content [field.Key] = field.Value;
					items.Add (content);
				}
			}
			return items;
		}

		/// <summary>
		/// Builds every item from the item template into the layout and binds it to its item; the
		/// items of the previous data go first.
		/// </summary>
		private void UpdateData(bool measureOnly, Style style)
		{
			ClearItems ();
			if (layoutDefinition == null)
				return;
			foreach (var item in data) {
				var template = new LayoutTemplate(item);
				template.Style = style;
				LayoutManager.Current.Build (template, layoutDefinition, layoutView);
				template.DataBind (item, measureOnly);
				templates.Add (template);
				// Each tap handler captures its own template, so it selects the item it was added
				// to.
				if (canSelect && template.Root != null)
					template.Root.AddGestureRecognizer (new UIKit.UITapGestureRecognizer (() => CellSelect (template)));
			}
			// The size is recalculated once, after all items are in place.
			LayoutManager.RecalcLayoutSize (layoutView);
		}

		void ClearItems ()
		{
			templates.Clear ();
			layoutView.ClearControls ();
			LayoutManager.RecalcLayoutSize (layoutView);
		}

		#endregion

		#region Constructors

		public LayoutRepeaterDataSource (DWFrameLayout layoutView, string itemTemplate, bool canSelect)
		{
			this.layoutView = layoutView;
			this.canSelect = canSelect;
			// A null itemTemplate leaves no definition, and UpdateData then builds nothing.
			layoutDefinition = itemTemplate == null ? null : LayoutManager.Current.Templates[itemTemplate];
		}

		/// <summary>
		/// The repeater of a template node, e.g. &lt;ListView items='{Orders}'
		/// selectable='true'&gt;&lt;LinearLayout&gt;...&lt;/LinearLayout&gt;&lt;/ListView&gt;: its
		/// first child (or the template named by itemtemplate) is built for every item.
		/// </summary>
		public LayoutRepeaterDataSource (LayoutTemplate layout, LayoutDefinition cell)
			: this (new DWLinearLayout (Orientation.vertical) { Layout = new DWLayoutParam (cell) }, null, "true".Equals (cell ["selectable", "canselect"], System.StringComparison.OrdinalIgnoreCase))
		{
			binderPath = cell ["items", "itemssource", "source", "binding"];
			var itemTemplate = cell ["itemtemplate"];
			// An inline first child wins over a template named by itemtemplate.
			layoutDefinition = cell.Children.Count > 0 ? cell.Children [0] : itemTemplate == null ? null : LayoutManager.Current.Templates [itemTemplate];
		}

		#endregion

		#region Private Methods

		private void AddHighlight (UIKit.UIView cell)
		{
			UIKit.UIView.Animate (0.4f, 0, UIKit.UIViewAnimationOptions.AllowUserInteraction, () =>
				{
					cell.BackgroundColor = UIKit.UIColor.FromWhiteAlpha (0, 0.2f);
				}, null);
		}

		private void RemoveHighlight (UIKit.UIView cell)
		{
			UIKit.UIView.Animate (0.4f, 0, UIKit.UIViewAnimationOptions.AllowUserInteraction, () =>
				{
					cell.BackgroundColor = UIKit.UIColor.Clear;
				}, null);
		}


		/// <summary>
		/// Fades every other item back to clear and this one to a faint dark tint, then raises
		/// OnSelectItem with its bound object if a handler is attached.
		/// </summary>
		private void CellSelect(LayoutTemplate template)
		{
			templates.ForEach (c =>
				{
					if(c != template)
					RemoveHighlight(c.Root);
				});
			AddHighlight (template.Root);
			OnSelectItem?.Invoke (template.BoundObject);
		}
		#endregion
	}
}
