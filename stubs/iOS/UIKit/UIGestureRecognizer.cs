// Stand-in of the iOS SDK: gesture recognizers. No touches are tracked; setting State to Began, Changed or
// Ended (Recognized) fires the targets, as a subclass does on iOS, after the delegate lets it begin.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace UIKit
{
	public class UIGestureRecognizer : NSObject
	{
		readonly List<Action> targets = new List<Action> ();
		readonly List<UIGestureRecognizer> mustFail = new List<UIGestureRecognizer> ();
		UIGestureRecognizerState state;

		public UIGestureRecognizer () { }
		public UIGestureRecognizer (Action action) { AddTarget (action); }
		public UIGestureRecognizer (NSObject target, Selector action) { AddTarget (target, action); }
		protected UIGestureRecognizer (NSObjectFlag t) : base (t) { }
		protected internal UIGestureRecognizer (IntPtr handle) : base (handle) { }

		public virtual UIView View { get; internal set; }
		public virtual bool Enabled { get; set; } = true;
		public virtual bool CancelsTouchesInView { get; set; } = true;
		public virtual bool DelaysTouchesBegan { get; set; }
		public virtual bool DelaysTouchesEnded { get; set; } = true;
		public virtual nint NumberOfTouches => 0;
		public virtual UIGestureRecognizerDelegate Delegate { get; set; }

		/// <summary>Touch hooks a subclass overrides; the stand-in tracks no touches, so nothing calls them unless a test does.</summary>
		public virtual void TouchesBegan (NSSet touches, UIEvent evt) { }
		public virtual void TouchesMoved (NSSet touches, UIEvent evt) { }
		public virtual void TouchesEnded (NSSet touches, UIEvent evt) { }
		public virtual void TouchesCancelled (NSSet touches, UIEvent evt) { }
		public virtual void IgnoreTouch (UITouch touch, UIEvent forEvent) { }

		public Func<UIGestureRecognizer, bool> ShouldBegin { get; set; }
		public Func<UIGestureRecognizer, UITouch, bool> ShouldReceiveTouch { get; set; }
		public Func<UIGestureRecognizer, UIGestureRecognizer, bool> ShouldRecognizeSimultaneously { get; set; }

		/// <summary>Where the gesture is, in the given view; the stand-in keeps the location set by <see cref="Location"/>.</summary>
		public virtual CGPoint LocationInView (UIView view) => View == null || view == null ? Location : View.ConvertPointToView (Location, view);
		public virtual CGPoint LocationOfTouch (nint touchIndex, UIView inView) => LocationInView (inView);

		/// <summary>The gesture's location in its view (stand-in only: set it before setting State).</summary>
		public CGPoint Location { get; set; }

		public virtual UIGestureRecognizerState State {
			get => state;
			set {
				var old = state;
				if (old == UIGestureRecognizerState.Possible && (value == UIGestureRecognizerState.Began || value == UIGestureRecognizerState.Ended)) {
					if (!Enabled || mustFail.Any (r => r.state == UIGestureRecognizerState.Ended || r.state == UIGestureRecognizerState.Began || r.state == UIGestureRecognizerState.Changed)
						|| (Delegate != null && !Delegate.ShouldBegin (this)) || (ShouldBegin != null && !ShouldBegin (this))) {
						state = UIGestureRecognizerState.Failed;
						return;
					}
				}
				state = value;
				if (value == UIGestureRecognizerState.Began || value == UIGestureRecognizerState.Changed || value == UIGestureRecognizerState.Ended || value == UIGestureRecognizerState.Cancelled)
					foreach (var t in targets.ToArray ())
						t ();
			}
		}

		/// <summary>Back to Possible, ready for the next gesture.</summary>
		public virtual void Reset () => state = UIGestureRecognizerState.Possible;

		public virtual NSObject AddTarget (Action action)
		{
			if (action != null)
				targets.Add (action);
			return new Token (action);
		}

		public virtual void AddTarget (NSObject target, Selector action)
		{
			var method = target?.GetType ().GetMethods (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
				.FirstOrDefault (m => m.GetCustomAttributes (typeof (ExportAttribute), true).OfType<ExportAttribute> ().Any (e => e.Selector == action?.Name));
			if (method != null)
				targets.Add (() => method.Invoke (target, method.GetParameters ().Length == 0 ? new object [0] : new object [] { this }));
		}

		public virtual void RemoveTarget (NSObject token)
		{
			if (token is Token t)
				targets.Remove (t.Action);
		}

		public virtual void RequireGestureRecognizerToFail (UIGestureRecognizer otherGestureRecognizer)
		{
			if (otherGestureRecognizer != null)
				mustFail.Add (otherGestureRecognizer);
		}

		class Token : NSObject
		{
			public readonly Action Action;
			public Token (Action action) { Action = action; }
		}
	}

	public interface IUIGestureRecognizerDelegate
	{
	}

	public class UIGestureRecognizerDelegate : NSObject, IUIGestureRecognizerDelegate
	{
		public UIGestureRecognizerDelegate () { }

		public virtual bool ShouldBegin (UIGestureRecognizer recognizer) => true;
		public virtual bool ShouldReceiveTouch (UIGestureRecognizer recognizer, UITouch touch) => true;
		public virtual bool ShouldRecognizeSimultaneously (UIGestureRecognizer gestureRecognizer, UIGestureRecognizer otherGestureRecognizer) => false;
	}

	public class UITapGestureRecognizer : UIGestureRecognizer
	{
		public UITapGestureRecognizer () { }
		public UITapGestureRecognizer (Action action) : base (action) { }
		public UITapGestureRecognizer (Action<UITapGestureRecognizer> action) { AddTarget (() => action (this)); }
		public UITapGestureRecognizer (NSObject target, Selector action) : base (target, action) { }

		public virtual nuint NumberOfTapsRequired { get; set; } = 1;
		public virtual nuint NumberOfTouchesRequired { get; set; } = 1;
	}

	public class UIPinchGestureRecognizer : UIGestureRecognizer
	{
		public UIPinchGestureRecognizer () { }
		public UIPinchGestureRecognizer (Action action) : base (action) { }
		public UIPinchGestureRecognizer (Action<UIPinchGestureRecognizer> action) { AddTarget (() => action (this)); }
		public UIPinchGestureRecognizer (NSObject target, Selector action) : base (target, action) { }

		public virtual nfloat Scale { get; set; } = 1;
	}

	public class UISwipeGestureRecognizer : UIGestureRecognizer
	{
		public UISwipeGestureRecognizer () { }
		public UISwipeGestureRecognizer (Action action) : base (action) { }
		public UISwipeGestureRecognizer (Action<UISwipeGestureRecognizer> action) { AddTarget (() => action (this)); }
		public UISwipeGestureRecognizer (NSObject target, Selector action) : base (target, action) { }

		public virtual UISwipeGestureRecognizerDirection Direction { get; set; } = UISwipeGestureRecognizerDirection.Right;
		public virtual nuint NumberOfTouchesRequired { get; set; } = 1;
	}

	public class UILongPressGestureRecognizer : UIGestureRecognizer
	{
		public UILongPressGestureRecognizer () { }
		public UILongPressGestureRecognizer (Action action) : base (action) { }
		public UILongPressGestureRecognizer (Action<UILongPressGestureRecognizer> action) { AddTarget (() => action (this)); }
		public UILongPressGestureRecognizer (NSObject target, Selector action) : base (target, action) { }

		public virtual double MinimumPressDuration { get; set; } = 0.5;
		public virtual nfloat AllowableMovement { get; set; } = 10;
		public virtual nuint NumberOfTapsRequired { get; set; }
		public virtual nuint NumberOfTouchesRequired { get; set; } = 1;
	}

	public class UIPanGestureRecognizer : UIGestureRecognizer
	{
		public UIPanGestureRecognizer () { }
		public UIPanGestureRecognizer (Action action) : base (action) { }
		public UIPanGestureRecognizer (Action<UIPanGestureRecognizer> action) { AddTarget (() => action (this)); }
		public UIPanGestureRecognizer (NSObject target, Selector action) : base (target, action) { }

		CGPoint translation;

		public virtual CGPoint TranslationInView (UIView view) => translation;
		public virtual void SetTranslation (CGPoint translation, UIView view) => this.translation = translation;
		public virtual CGPoint VelocityInView (UIView view) => CGPoint.Empty;
		public virtual nuint MinimumNumberOfTouches { get; set; } = 1;
		public virtual nuint MaximumNumberOfTouches { get; set; } = unchecked ((nuint) ulong.MaxValue);
	}
}
