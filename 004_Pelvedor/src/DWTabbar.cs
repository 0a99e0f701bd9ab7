using System;
using System.Collections.Generic;
using System.Drawing;
using CoreGraphics;

namespace Pelvedor
{
	/// <summary>
	/// A tab bar controller's bar: its tabs side by side; it tells when its size changes.
	/// </summary>
	internal class DWTabbar : DWLinearLayout
	{
		public DWTabbar(Orientation orientation) : base(orientation)
		{
		}

		internal event Action<AMSize> SizeChanged;

		/// <summary>
		/// The tabs on the bar, in order.
		/// </summary>
		internal List<DWTabbarItem> BarItems { get; } = new List<DWTabbarItem>();

		public override CGRect Frame
		{
			get { return base.Frame; }
			set
			{
				var changed = base.Frame.Size != value.Size;
				base.Frame = value;
				if (changed)
					SizeChanged?.Invoke(new AMSize { WidthNF = value.Width, HeightNF = value.Height });
			}
		}
	}
}
