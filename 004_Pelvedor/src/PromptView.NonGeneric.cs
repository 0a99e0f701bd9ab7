using System;
using System.Linq;
using CoreGraphics;
using UIKit;

namespace Pelvedor
{
	/// <summary>
	/// The view of a prompt layout: a line for each of its fields, at its place and in its size of
	/// text, showing the record's value of that field; UpdateLayout sizes it to its lines.
	/// </summary>
	class PromptView : UIView
	{
		readonly GenericPromptLayout layout;
		readonly CMSListContent item;

		internal PromptView(GenericPromptLayout layout, CGSize size, CMSListContent item)
			: base(new CGRect(layout.X, layout.Y, size.Width, size.Height))
		{
			this.layout = layout;
			this.item = item;
		}

		/// <summary>
		/// The record's detail form: a line for each field of the prompt (its name and the record's
		/// value), the width given, inside the padding.
		/// </summary>
		internal PromptView(PromptLayout layout, nfloat width, nfloat padding, CMSListContent item)
			: base(new CGRect(padding, padding, width - 2 * padding, 0))
		{
			this.item = item;
			var fields = (layout as GenericPromptLayout)?.PromptFields ?? new System.Collections.Generic.List<string>();
			nfloat top = 0;
			foreach (var field in fields) {
				AddSubview(new UILabel(new CGRect(0, top, Frame.Width, 22)) { Text = field + ": " + item?[field] });
				top += 22;
			}
			Frame = new CGRect(Frame.X, Frame.Y, Frame.Width, top);
		}

		/// <summary>
		/// Lays out a label for each field, one under the other, and sets the view's height to them.
		/// </summary>
		internal void UpdateLayout()
		{
			foreach (var view in Subviews.ToArray())
				view.RemoveFromSuperview();
			nfloat lineHeight = layout.Size == Settings.PromptSize.Small ? 18 : layout.Size == Settings.PromptSize.Large ? 30 : 22;
			nfloat top = 0;
			foreach (var field in layout.PromptFields ?? new System.Collections.Generic.List<string>()) {
				AddSubview(new UILabel(new CGRect(10, top, Frame.Width - 20, lineHeight)) {
					Text = item[field]?.ToString(),
					Font = UIFont.SystemFontOfSize(lineHeight - 8)
				});
				top += lineHeight;
			}
			Frame = new CGRect(Frame.X, Frame.Y, Frame.Width, top);
		}
	}
}
