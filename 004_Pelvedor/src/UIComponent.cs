using System;
using CoreGraphics;
using UIKit;

namespace Pelvedor
{
	/// <summary>
	/// A named part of an item's screen (its AccessibilityIdentifier is its name), found with
	/// GetChildByName; a part that shows text holds it in a label across its width.
	/// </summary>
	internal class UIComponent : UIView
	{
		UILabel label;

		public virtual string Text
		{
			get { return label != null ? label.Text : null; }
			set
			{
				if (label == null)
				{
					label = new UILabel(Bounds) { Lines = 0 };
					AddSubview(label);
				}
				label.Text = value;
			}
		}

		/// <summary>
		/// The part that holds this one; null at the top.
		/// </summary>
		public UIComponent Parent
		{
			get { return Superview as UIComponent; }
		}

		/// <summary>
		/// Lays the part out again after its content changed.
		/// </summary>
		public virtual void Initialize()
		{
			SetNeedsLayout();
		}
	}
}
