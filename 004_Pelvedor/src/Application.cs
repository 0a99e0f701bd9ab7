using System.Runtime.CompilerServices;

using UIKit;
using CoreGraphics;

using Valvonix.Lib.Ui;

namespace Pelvedor
{
	class Application
	{
		[MethodImpl (MethodImplOptions.NoInlining)]
		static void Main (string[] args)
		{
			// The same App type is passed as both the principal and the delegate class.
			UIApplication.Main (args, typeof(App), typeof(Pelvedor.App));
		}
	}
}
