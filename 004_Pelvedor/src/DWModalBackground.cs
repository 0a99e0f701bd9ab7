using System.Collections.Generic;
using UIKit;

namespace Pelvedor
{
	/// <summary>
	/// A dimmed background laid over a popover's content, holding the actions it offers.
	/// </summary>
	internal class DWModalBackground : UIView
	{
		public List<AMAction> Actions { get; set; }

		public DWModalBackground()
		{
			BackgroundColor = UIColor.FromWhiteAlpha(0, 0.4f);
		}
	}
}
