using System;
using System.Runtime.CompilerServices;
using CoreGraphics;
using UIKit;

namespace Pelvedor
{
	/// <summary>
	/// Iconsize is the size of each icon.
	/// 
	/// The UIImage bron will be loaded as an array of equal UIImages icons.
	/// 
	/// The icons are counted first from left to right, then top to bottom.
	/// </summary>
	class IconSet : IDisposable
	{
		private int IconsPerRij;
		private int IconsAantal;
		private UIImage source;

		public CGSize Size
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				// Whole icons per row, with any partial column dropped: a 100-wide source with
				// 30-wide icons gives 3 per row. Source must already be set and icon size must be
				// non-zero.
				IconsPerRij = (int)(source.CGImage.Width / value.Width);
				// Total count is whole rows times icons per row: 100x70 with 30x30 icons gives 2
				// rows, 3 per row, 6 icons.
				IconsAantal = (int)(source.CGImage.Height / value.Height) * IconsPerRij;
			}
		}
		public UIImage Source
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				SetSource(value);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public IconSet(CGSize? iconsize = null, UIImage bron = null)
		{
			// Source is applied before Size, which counts the icons in it.
			if (bron != null)
			{
				Source = bron;
			}
			if (iconsize != null)
			{
				Size = (CGSize)iconsize;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Dispose()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void SetSource(UIImage image)
		{
			source = image;
		}
	}
}
