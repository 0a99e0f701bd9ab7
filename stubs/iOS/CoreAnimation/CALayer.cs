// Stand-in of the iOS SDK: a layer that keeps its geometry, look and sublayers; nothing is drawn.
using System;
using System.Collections.Generic;
using CoreGraphics;
using Foundation;

namespace CoreAnimation
{
	public class CALayer : NSObject
	{
		readonly List<CALayer> sublayers = new List<CALayer> ();
		readonly Dictionary<string, CAAnimation> animations = new Dictionary<string, CAAnimation> ();

		public CALayer () { }
		public CALayer (NSCoder coder) : base (coder) { }
		protected internal CALayer (IntPtr handle) : base (handle) { }

		public static CALayer Create () => new CALayer ();

		public virtual CGRect Frame {
			get => new CGRect (Position.X - Bounds.Width * AnchorPoint.X, Position.Y - Bounds.Height * AnchorPoint.Y, Bounds.Width, Bounds.Height);
			set {
				Bounds = new CGRect (Bounds.X, Bounds.Y, value.Width, value.Height);
				Position = new CGPoint (value.X + value.Width * AnchorPoint.X, value.Y + value.Height * AnchorPoint.Y);
			}
		}

		public virtual CGRect Bounds { get; set; }
		public virtual CGPoint Position { get; set; }
		public virtual CGPoint AnchorPoint { get; set; } = new CGPoint (0.5, 0.5);
		public virtual nfloat ZPosition { get; set; }
		public virtual CATransform3D Transform { get; set; } = CATransform3D.Identity;
		public virtual CGAffineTransform AffineTransform { get; set; } = CGAffineTransform.MakeIdentity ();
		public virtual CGColor BackgroundColor { get; set; }
		public virtual CGColor BorderColor { get; set; }
		public virtual nfloat BorderWidth { get; set; }
		public virtual nfloat CornerRadius { get; set; }
		public virtual bool MasksToBounds { get; set; }
		public virtual float Opacity { get; set; } = 1;
		public virtual string ContentsGravity { get; set; }
		public static NSString GravityCenter { get { return new NSString ("center"); } }
		public virtual bool Hidden { get; set; }
		public virtual CGColor ShadowColor { get; set; }
		public virtual float ShadowOpacity { get; set; }
		public virtual CGSize ShadowOffset { get; set; } = new CGSize (0, -3);
		public virtual nfloat ShadowRadius { get; set; } = 3;
		public virtual CGPath ShadowPath { get; set; }
		public virtual bool ShouldRasterize { get; set; }
		public virtual nfloat RasterizationScale { get; set; } = 1;
		public virtual nfloat ContentsScale { get; set; } = 1;
		public virtual NSObject Contents { get; set; }
		public virtual CALayer Mask { get; set; }
		public virtual string Name { get; set; }
		public virtual CALayer SuperLayer { get; private set; }
		public virtual CALayer [] Sublayers => sublayers.Count == 0 ? null : sublayers.ToArray ();

		public virtual void AddSublayer (CALayer layer)
		{
			if (layer == null || layer == this)
				return;
			layer.RemoveFromSuperLayer ();
			sublayers.Add (layer);
			layer.SuperLayer = this;
		}

		public virtual void InsertSublayer (CALayer layer, int index)
		{
			if (layer == null || layer == this)
				return;
			layer.RemoveFromSuperLayer ();
			sublayers.Insert (Math.Max (0, Math.Min (index, sublayers.Count)), layer);
			layer.SuperLayer = this;
		}

		public virtual void InsertSublayerBelow (CALayer layer, CALayer sibling)
		{
			var i = sublayers.IndexOf (sibling);
			InsertSublayer (layer, i < 0 ? 0 : i);
		}

		public virtual void InsertSublayerAbove (CALayer layer, CALayer sibling)
		{
			layer?.RemoveFromSuperLayer ();
			var i = sublayers.IndexOf (sibling);
			InsertSublayer (layer, i < 0 ? sublayers.Count : i + 1);
		}

		public virtual void RemoveFromSuperLayer ()
		{
			SuperLayer?.sublayers.Remove (this);
			SuperLayer = null;
		}

		/// <summary>Keeps the animation under its key; nothing moves, and the model values are those set on the layer.</summary>
		public virtual void AddAnimation (CAAnimation animation, string key)
		{
			animations [key ?? Guid.NewGuid ().ToString ()] = animation;
			NSRunLoop.Main.Enqueue (() => {
				if (animation.RemovedOnCompletion && key != null && AnimationForKey (key) == animation)
					animations.Remove (key);
				animation.Run ();
			});
		}

		public virtual CAAnimation AnimationForKey (string key) => key != null && animations.TryGetValue (key, out var a) ? a : null;
		public virtual void RemoveAnimation (string key) => animations.Remove (key);
		public virtual void RemoveAllAnimations () => animations.Clear ();
		public virtual string [] AnimationKeys => animations.Count == 0 ? null : new List<string> (animations.Keys).ToArray ();

		public virtual ICALayerDelegate Delegate { get; set; }

		/// <summary>
		/// Asks the delegate to draw into the current graphics context; nothing is shown.
		/// </summary>
		public virtual void Display ()
		{
			var d = Delegate as CALayerDelegate;
			d?.DisplayLayer (this);
			d?.DrawLayer (this, UIKit.UIGraphics.GetCurrentContext ());
		}

		public virtual void SetNeedsDisplay () { }
		public virtual void SetNeedsLayout () { }
		public virtual void LayoutIfNeeded () { }
		public virtual void LayoutSublayers () { }
		public virtual void DrawInContext (CGContext ctx) { }
		public virtual void RenderInContext (CGContext ctx) { }
	}

	public interface ICALayerDelegate : ObjCRuntime.INativeObject
	{
	}

	public class CALayerDelegate : NSObject, ICALayerDelegate
	{
		public CALayerDelegate () { }
		protected internal CALayerDelegate (IntPtr handle) : base (handle) { }

		public virtual void DisplayLayer (CALayer layer) { }
		public virtual void DrawLayer (CALayer layer, CGContext context) { }
	}
}
