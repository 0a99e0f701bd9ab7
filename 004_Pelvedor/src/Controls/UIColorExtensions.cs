using System;
using UIKit;

namespace Pelvedor.Controls
{
    internal static class UIColorExtensions
    {
        /// <summary>
        /// The colour's alpha; a view without a colour counts as fully opaque.
        /// </summary>
        internal static nfloat ValueAlpha(this UIColor color)
        {
            if (color == null)
                return 1;
            nfloat red, green, blue, alpha;
            color.GetRGBA(out red, out green, out blue, out alpha);
            return alpha;
        }
    }
}
