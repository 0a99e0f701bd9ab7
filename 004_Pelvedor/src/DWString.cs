/*
 * Holds a string together with the font and line-break mode to lay it out with. The constructor
 * stores all three, and word wrapping is used when no mode is given.
 */
using UIKit;
using CoreGraphics;
using System.Runtime.CompilerServices;

namespace Pelvedor
{
	class DWString
	{
		private string value;
		private UIFont font;
		private UILineBreakMode lineBreakMode;

		[MethodImpl (MethodImplOptions.NoInlining)]
		public DWString (string value, UIFont font, UILineBreakMode lineBreakMode = UILineBreakMode.WordWrap)
		{
			this.value = value;
			this.font = font;
			this.lineBreakMode = lineBreakMode;
		}
		
		public string Value { [MethodImpl (MethodImplOptions.NoInlining)] set {} }

		public UIFont Font { [MethodImpl (MethodImplOptions.NoInlining)] set {} }
		
		public UILineBreakMode LineBreakMode { [MethodImpl (MethodImplOptions.NoInlining)] set {} }
	}
}
