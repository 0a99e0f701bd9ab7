using System.Linq;
using UIKit;

namespace Pelvedor
{
	internal static class LabelFlashExtensions
	{
		/// <summary>
		/// The label of the name (its accessibility identifier) in the view shows the text; flashing
		/// (an animation) is not drawn here.
		/// </summary>
		internal static void MakeLabelFlash(this UIView view, string name, string text, bool flash)
		{
			if (view == null)
				return;
			var label = view.Subviews.OfType<UILabel>().FirstOrDefault(l => l.AccessibilityIdentifier == name);
			if (label != null)
				label.Text = text;
			else
				foreach (var child in view.Subviews)
					child.MakeLabelFlash(name, text, flash);
		}
	}
}
