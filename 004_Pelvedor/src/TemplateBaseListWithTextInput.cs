/*
 * Shows CMSListContent rows in template-driven cells. Each cell gets a DWTemplateViewHolder the
 * first time it is bound, and that holder is reused for every later item shown in the cell. Each
 * binding refreshes the holder's view with the new item.
 */
using System;using PointF=CoreGraphics.CGPoint;
using SizeF=CoreGraphics.CGSize;
using RectangleF=CoreGraphics.CGRect;
using UIKit;
using Foundation;
using ObjCRuntime;

using CoreGraphics;
namespace Pelvedor
{
	[Preserve(AllMembers = true)]
	internal class TemplateBaseListWithTextInput:BaseListWithTextInvoer<CMSListContent,DWViewHolderCell>
	{
		String template;
		private DWTemplateViewHolder heightMeausureHolder;
		private string templatePropertyName;

		internal string TemplatePropertyName {
			set {
				this.templatePropertyName = value;
			}
		}

		/// <summary>
		/// Holders keep the template they were built with, so a later value only affects cells that
		/// have no holder yet.
		/// </summary>
		internal string Template {
			set {
				this.template = value;
			}
		}
		internal override void BindCell (CMSListContent item, DWViewHolderCell cell)
		{
			// Native objects made while binding are released when this block ends, instead of
			// piling up while many cells bind.
			using(new NSAutoreleasePool())
			{
				base.BindCell(item,cell);
				// A recycled cell keeps its holder, so the view is built only once per cell.
				if (cell.ViewHolder == null) {
					var holder = new DWTemplateViewHolder { Template = template };
					holder.CreateView(cell);
					cell.ViewHolder = holder;
				}
				((IViewHolder<object>)cell.ViewHolder).UpdateView(item);
			}
		}

		protected virtual void BindCellData(LayoutTemplate template,CMSListContent obj)
		{

		}

		public override void DidRotate (UIInterfaceOrientation fromInterfaceOrientation)
		{
			base.DidRotate (fromInterfaceOrientation);
			this.heightMeausureHolder = null;
		}

		public TemplateBaseListWithTextInput ()
		{
		}

		public TemplateBaseListWithTextInput (IntPtr ptr)
			: base (ptr)
		{
		}
	}
}
