/*
 * Static entry points for showing a message, with an optional second line, on a host controller
 * for two seconds by default, plus a timer callback. The view, timer, weak reference and lock are
 * statics, so one set serves the whole app.
 */
using System;
using UIKit;
using CoreGraphics;
using Foundation;
using CoreAnimation;
using System.Runtime.CompilerServices;

namespace Pelvedor
{
	static class ErrorMelding
	{
		static UIView	view;
		static WeakReference weakref;
		static NSTimer timer;
		static Object	lockObj = new Object ();


		[MethodImpl (MethodImplOptions.NoInlining)]
		internal static void Show (UIViewController host, string message, string subMessage = null, double duration = 2.0)
		{
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		internal static void OnTimer (Foundation.NSTimer timer)
		{
		}
	}
}
