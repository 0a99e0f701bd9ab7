using UIKit;

namespace Pelvedor
{
	/// <summary>
	/// A label of as many lines as its text needs, shrinking its font down to MinFontSize.
	/// </summary>
	internal class DWMultiLabel : DWLabel
	{
		public DWMultiLabel()
		{
			Lines = 0;
		}

		internal float MinFontSize { get; set; }

		/// <summary>
		/// The side the text starts at (left to right: the leading side).
		/// </summary>
		internal NSLayoutXAxisAnchor StartAnchor { get { return LeadingAnchor; } }

		internal NSLayoutXAxisAnchor EndAnchor { get { return TrailingAnchor; } }
	}
}
