// Stand-in of the iOS SDK: a drawing context that keeps its graphics state stack and paths; no pixels.
using System;
using System.Collections.Generic;

namespace CoreGraphics
{
	public enum CGPathDrawingMode
	{
		Fill,
		EOFill,
		Stroke,
		FillStroke,
		EOFillStroke,
	}

	public enum CGBlendMode
	{
		Normal, Multiply, Screen, Overlay, Darken, Lighten, ColorDodge, ColorBurn, SoftLight, HardLight,
		Difference, Exclusion, Hue, Saturation, Color, Luminosity, Clear, Copy, SourceIn, SourceOut,
		SourceAtop, DestinationOver, DestinationIn, DestinationOut, DestinationAtop, XOR, PlusDarker, PlusLighter,
	}

	public class CGContext : IDisposable
	{
		class State
		{
			public nfloat LineWidth = 1;
			public CGColor StrokeColor;
			public nfloat Tx, Ty;
		}

		readonly Stack<State> saved = new Stack<State> ();
		State state = new State ();
		readonly List<CGPath> paths = new List<CGPath> ();

		public nfloat LineWidth => state.LineWidth;
		public CGColor StrokeColor => state.StrokeColor;
		public int PathsDrawn { get; private set; }

		public void SaveState () => saved.Push (new State { LineWidth = state.LineWidth, StrokeColor = state.StrokeColor, Tx = state.Tx, Ty = state.Ty });
		public void RestoreState () => state = saved.Pop ();
		public void TranslateCTM (nfloat tx, nfloat ty) { state.Tx += tx; state.Ty += ty; }
		public void ScaleCTM (nfloat sx, nfloat sy) { }
		public void SetBlendMode (CGBlendMode mode) => BlendMode = mode;
		public CGBlendMode BlendMode { get; private set; }
		public void DrawImage (CGRect rect, CGImage image) { }
		public void FillRect (CGRect rect) { }
		public void DrawLinearGradient (CGGradient gradient, CGPoint startPoint, CGPoint endPoint, CGGradientDrawingOptions options) { }
		public void SetLineWidth (nfloat w) => state.LineWidth = w;
		public void SetStrokeColor (CGColor color) => state.StrokeColor = color;
		public void AddPath (CGPath path) => paths.Add (path);
		public void DrawPath (CGPathDrawingMode mode)
		{
			PathsDrawn += paths.Count;
			paths.Clear ();
		}

		public void Dispose () { }
	}
}
