using System;
using System.Globalization;
using UIKit;

namespace Pelvedor
{
	/// <summary>
	/// How a group of views is laid out in a view, from a description such as
	/// "vertical padding:5,5,5,5 margins:0,0,0,0 height:44" (padding and margins: top, left, bottom, right).
	/// </summary>
	internal class UIViewLayouter
	{
		internal bool Vertical { get; private set; } = true;
		internal UIEdgeInsets Padding { get; private set; }
		internal UIEdgeInsets Margins { get; private set; }
		internal nfloat Height { get; private set; } = 44;
		internal UIView View { get; private set; }

		internal static UIViewLayouter Create(string description, UIView view)
		{
			var layouter = new UIViewLayouter { View = view };
			foreach (var part in description.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
			{
				var pair = part.Split(':');
				switch (pair[0])
				{
				case "horizontal":
					layouter.Vertical = false;
					break;
				case "padding":
					layouter.Padding = Insets(pair[1]);
					break;
				case "margins":
					layouter.Margins = Insets(pair[1]);
					break;
				case "height":
					layouter.Height = float.Parse(pair[1], CultureInfo.InvariantCulture);
					break;
				}
			}
			return layouter;
		}

		static UIEdgeInsets Insets(string text)
		{
			var v = Array.ConvertAll(text.Split(','), s => float.Parse(s, CultureInfo.InvariantCulture));
			return new UIEdgeInsets(v[0], v[1], v[2], v[3]);
		}
	}
}
