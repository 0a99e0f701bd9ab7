using System;
using System.Globalization;
using UIKit;

namespace Pelvedor.Controls
{
    /// <summary>
    /// A colour as scripts and layouts write it: "#RRGGBB", "#AARRGGBB" (the '#' may be left out)
    /// or a decimal ARGB number such as "-16777216". Anything else reads as transparent black.
    /// </summary>
    internal struct ColorType
    {
        readonly byte a, r, g, b;

        ColorType(byte a, byte r, byte g, byte b)
        {
            this.a = a;
            this.r = r;
            this.g = g;
            this.b = b;
        }

        public static explicit operator ColorType(string value)
        {
            return Parse(value);
        }

        static ColorType Parse(string value)
        {
            var text = (value ?? string.Empty).Trim();
            uint argb;
            if (text.StartsWith("#", StringComparison.Ordinal))
            {
                text = text.Substring(1);
                if (!uint.TryParse(text, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out argb))
                    return new ColorType();
                // Six digits carry no alpha: the colour is opaque.
                if (text.Length <= 6)
                    argb |= 0xFF000000;
            }
            else
            {
                long number;
                if (long.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out number))
                    argb = unchecked((uint)number);
                else if (text.Length == 6 || text.Length == 8)
                {
                    if (!uint.TryParse(text, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out argb))
                        return new ColorType();
                    if (text.Length == 6)
                        argb |= 0xFF000000;
                }
                else
                    return new ColorType();
            }
            return new ColorType((byte)(argb >> 24), (byte)(argb >> 16), (byte)(argb >> 8), (byte)argb);
        }

        /// <summary>
        /// The colour with the given alpha (0..1) in place of its own.
        /// </summary>
        public UIColor WithAlpha(float alpha)
        {
            return UIColor.FromRGBA(r / 255f, g / 255f, b / 255f, alpha);
        }
    }
}
