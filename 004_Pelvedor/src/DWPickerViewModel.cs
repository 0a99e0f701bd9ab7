/*
 * A picker model over a list of strings. When a row is selected, it passes that row's index and
 * the string at that index to the callback given at construction; the theme is only stored.
 */
using System;
using UIKit;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Pelvedor
{
	internal class DWPickerViewModel : UIPickerViewModel
	{
		Style theme;

		public Style Theme
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				theme = value;
			}
		}

		IList<string> list;
		Action<int, string> onSelect;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public DWPickerViewModel(IList<string> options, Action<int, string> onSelect)
		{
			list = options;
			this.onSelect = onSelect;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void Selected(UIPickerView picker, nint row, nint component)
		{
			onSelect((int)row, list[(int)row]);
		}

	}
}
