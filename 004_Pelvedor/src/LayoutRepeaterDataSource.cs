using System.Collections.Generic;

namespace Pelvedor {
	internal class LayoutRepeaterDataSource
	{
		#region Private Fields
		DWFrameLayout layoutView;
		LayoutDefinition layoutDefinition;
		List<CMSListContent> data = new List<CMSListContent> ();
		List<LayoutTemplate> templates = new List<LayoutTemplate> ();
		bool canSelect = false;
		#endregion

		#region Events

		public event System.Action<CMSListContent> OnSelectItem;

		#endregion

		#region Computed Properties

		public List<CMSListContent> Data { get { return data; } }

		#endregion

		#region Public Methods

		public void SetData (List<CMSListContent> data, bool measureOnly, Style style)
		{
			this.data = data;
			if (data.Count > 0) {
				layoutView.InvokeOnMainThread (() => UpdateData (measureOnly, style));
			} else {
				layoutView.InvokeOnMainThread (() => layoutView.Bounds = new CoreGraphics.CGRect (new CoreGraphics.CGPoint (0, 0), new CoreGraphics.CGSize (0, 0)));
			}
		}

		private void UpdateData(bool measureOnly, Style style)
		{
			var yindex = 0;
			foreach (var item in data) {
				var template = new LayoutTemplate(item);
				if(canSelect)
				template.OnSelected += CellSelect ;
				template.ItemData(item,measureOnly);
				template.ItemOrigin = new CoreGraphics.CGPoint(0, yindex);
				templates.Add (template);
				layoutView.Add (template);
				template.ApplyStyle (style, !measureOnly);
				if (layoutDefinition != null)
					template.Layout (layoutDefinition.ItemWidth,measureOnly);
				else
					template.Layout (layoutView.Bounds.Width,measureOnly);
				yindex += (int)template.Bounds.Height;
			}

			layoutView.ContentHeight = yindex;
		}

		#endregion

		#region Constructors

		public LayoutRepeaterDataSource (DWFrameLayout layoutView, string itemTemplate, bool canSelect)
		{
			this.layoutView = layoutView;
			this.canSelect = canSelect;
			layoutDefinition = LayoutStore.LayoutForId(itemTemplate);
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


		private void CellSelect(LayoutTemplate template)
		{
			templates.ForEach (c =>
				{
					if(c != template)
					RemoveHighlight(c);
				});
			templates.Find (c => c.Tag == template.Tag).Highlight(AddHighlight);
			OnSelectItem.Invoke (template.Data);
		}
		#endregion
	}
}
