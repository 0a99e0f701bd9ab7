using System;
using System.Collections.Generic;
using UIKit;
using Foundation;
using ObjCRuntime;

namespace Pelvedor
{
	[Preserve(AllMembers = true)]
	internal class TemplateBaseList<TObject>:BaseList<TObject,DWViewHolderCell>
	{
		String template;
		private DWTemplateViewHolder heightMeausureHolder;
		private string templatePropertyName;

		internal string TemplatePropertyName {
			set {
				this.templatePropertyName = value;
			}
		}

		internal string Template {
			set {
				this.template = value;
			}
		}

		public TemplateBaseList ()
		{
		}

		public TemplateBaseList (IntPtr ptr)
			: base (ptr)
		{
		}

		/// <summary>
		/// The base binding runs first, then the holder binds the item's data.
		/// </summary>
		internal override void BindCell (TObject item, DWViewHolderCell cell)
		{
			base.BindCell(item,cell);
			if (cell.ViewHolder == null) {
				var holder = new DWTemplateViewHolder { Template = template };
				holder.CreateView(cell);
				cell.ViewHolder = holder;
			}
			((IViewHolder<object>)cell.ViewHolder).UpdateView(item);
		}

		protected virtual void BindCellData(LayoutTemplate template,TObject obj)
		{

		}

		public override void DidRotate (UIInterfaceOrientation fromInterfaceOrientation)
		{
			base.DidRotate (fromInterfaceOrientation);
			// The measuring holder is dropped on rotation so one from the old orientation is not
			// reused.
			this.heightMeausureHolder = null;
		}

		/// <summary>
		/// The rows the list shows; setting them binds the list to them.
		/// </summary>
		protected List<TObject> data {
			get { return DataSource as List<TObject> ?? new List<TObject>(); }
			set {
				DataSource = value;
				ds = value;
				BindData();
			}
		}

		/// <summary>
		/// The layout the rows are shown with.
		/// </summary>
		protected PromptLayout prompt = new PromptLayout();

		/// <summary>
		/// Shows the item in the cell again, with the template's current values.
		/// </summary>
		protected void UpdateCellLayout(LayoutTemplate template, TObject item, DWViewHolderCell cell)
		{
			if (cell.CurrentHolder != null)
				((IViewHolder<object>)cell.CurrentHolder).UpdateView(item);
		}
	}
}
