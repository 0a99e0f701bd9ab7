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
