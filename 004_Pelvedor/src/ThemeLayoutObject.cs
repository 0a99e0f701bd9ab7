using System.Collections.Generic;
using System.Globalization;
using CoreGraphics;

namespace Pelvedor
{
	/// <summary>
	/// One view that a theme value lays out: its frame.
	/// </summary>
	internal class ThemeLayoutObject
	{
		internal CGRect Frame { get; private set; }

		/// <summary>
		/// The objects of a theme value: frames "x,y,w,h" separated by ';'; none for an empty
		/// value. A frame that is not four numbers is skipped.
		/// </summary>
		internal static ThemeLayoutObject[] Parse(string value)
		{
			var objects = new List<ThemeLayoutObject>();
			if (string.IsNullOrEmpty(value))
				return objects.ToArray();
			foreach (var frame in value.Split(';'))
			{
				var parts = frame.Split(',');
				var numbers = new float[4];
				if (parts.Length != 4)
					continue;
				bool valid = true;
				for (int i = 0; i < 4; i++)
					valid &= float.TryParse(parts[i].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out numbers[i]);
				if (valid)
					objects.Add(new ThemeLayoutObject { Frame = new CGRect(numbers[0], numbers[1], numbers[2], numbers[3]) });
			}
			return objects.ToArray();
		}

		/// <summary>
		/// Places a view with the object's frame in the view.
		/// </summary>
		internal void ApplyToView(UIKit.UIView view)
		{
			view.AddSubview(new UIKit.UIView(Frame));
		}

		internal void Scale(System.nfloat factor)
		{
			Frame = new CGRect(Frame.X * factor, Frame.Y * factor, Frame.Width * factor, Frame.Height * factor);
		}
	}
}
