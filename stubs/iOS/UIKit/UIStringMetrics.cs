// Stand-in of the iOS SDK: text measuring without a font renderer. A character is half the point size wide,
// a line is the font's line height; text wraps at word boundaries.
using System;
using System.Collections.Generic;
using CoreGraphics;

namespace UIKit
{
	static class UIStringMetrics
	{
		public static nfloat CharWidth (UIFont font) => (font ?? UIFont.SystemFontOfSize (17)).PointSize * 0.5f;

		/// <summary>The lines the text breaks into at the given width (no limit when width &lt;= 0).</summary>
		public static List<string> Lines (string text, UIFont font, nfloat width, UILineBreakMode mode)
		{
			var lines = new List<string> ();
			if (string.IsNullOrEmpty (text))
				return lines;
			var cw = CharWidth (font);
			int maxChars = width > 0 ? Math.Max (1, (int) Math.Floor ((double) (width / cw))) : int.MaxValue;
			foreach (var para in text.Replace ("\r\n", "\n").Split ('\n')) {
				if (para.Length <= maxChars) {
					lines.Add (para);
					continue;
				}
				if (mode == UILineBreakMode.CharacterWrap) {
					for (int i = 0; i < para.Length; i += maxChars)
						lines.Add (para.Substring (i, Math.Min (maxChars, para.Length - i)));
					continue;
				}
				var line = "";
				foreach (var word in para.Split (' ')) {
					var candidate = line.Length == 0 ? word : line + " " + word;
					if (candidate.Length <= maxChars) {
						line = candidate;
						continue;
					}
					if (line.Length > 0)
						lines.Add (line);
					line = word;
					while (line.Length > maxChars) {
						lines.Add (line.Substring (0, maxChars));
						line = line.Substring (maxChars);
					}
				}
				lines.Add (line);
			}
			return lines;
		}

		public static CGSize Measure (string text, UIFont font, CGSize constrainedTo, UILineBreakMode mode, int maxLines = 0)
		{
			font = font ?? UIFont.SystemFontOfSize (17);
			var wraps = mode == UILineBreakMode.WordWrap || mode == UILineBreakMode.CharacterWrap;
			var lines = Lines (text, font, wraps ? constrainedTo.Width : 0, mode);
			if (maxLines > 0 && lines.Count > maxLines)
				lines.RemoveRange (maxLines, lines.Count - maxLines);
			nfloat w = 0;
			foreach (var l in lines)
				w = NMath.Max (w, l.Length * CharWidth (font));
			if (constrainedTo.Width > 0)
				w = NMath.Min (w, constrainedTo.Width);
			nfloat h = lines.Count * font.LineHeight;
			if (constrainedTo.Height > 0)
				h = NMath.Min (h, NMath.Max (font.LineHeight, NMath.Floor (constrainedTo.Height / font.LineHeight) * font.LineHeight));
			return new CGSize (NMath.Ceiling (w), NMath.Ceiling (h));
		}
	}
}
