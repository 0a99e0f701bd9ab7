using System.Runtime.CompilerServices;

using UIKit;
using CoreGraphics;

namespace Pelvedor
{
	class Application
	{
		[MethodImpl (MethodImplOptions.NoInlining)]
		static void Main (string[] args)
		{
			// The same AppDelegate type is passed as both the principal and the delegate class.
			UIApplication.Main (args, typeof(AppDelegate), typeof(Pelvedor.AppDelegate));
		}
	}
}
