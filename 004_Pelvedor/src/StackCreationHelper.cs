using System;
using System.Collections.Generic;
using CoreGraphics;

namespace Pelvedor
{
	/// <summary>
	/// Makes the cards of a polaroid stack.
	/// </summary>
	static class StackCreationHelper
	{
		/// <summary>
		/// The stack's cards, each the width of the bounds less a margin, a little turned.
		/// </summary>
		internal static List<PolariodFoto> CreatePolaroidFotos (CGRect bounds)
		{
			var fotos = new List<PolariodFoto> ();
			for (var i = 0; i < PolariodFotoStapel<CMSListContent>.MAX_AANTAL_PICTURES; i++) {
				var foto = new PolariodFoto { Frame = bounds.Inset (10, 10) };
				foto.Transform = CGAffineTransform.MakeRotation ((nfloat)((i % 2 == 0 ? 1 : -1) * 0.05 * (i % 3)));
				fotos.Add (foto);
			}
			return fotos;
		}
	}
}
