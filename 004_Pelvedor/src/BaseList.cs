/*
 * A list widget over object data whose constructors only hand on to the base and whose BindData
 * does nothing until overridden.
 */
using System;
using Foundation;
using UIKit;
using System.Runtime.CompilerServices;

using CoreGraphics;

namespace Pelvedor
{
	internal class BaseList : DataWidgetBase<object>
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			public BaseList ()
			{
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public BaseList (IntPtr ptr)
				: base (ptr)
			{
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public virtual void BindData ()
			{
			}
		}
}
