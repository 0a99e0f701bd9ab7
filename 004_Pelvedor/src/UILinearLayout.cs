using System.Drawing;
using CoreGraphics;

namespace Pelvedor
{
	/// <summary>
	/// The touchable view of a row made for a template, at the location.
	/// </summary>
	class UILinearLayout : TouchableUIView
	{
		public UILinearLayout(PointF location, LayoutTemplate owner)
		{
			Frame = new CGRect(location.X, location.Y, 0, 0);
		}
	}
}
