// Stand-in of the iOS SDK: a view that keeps its geometry, look and place in the view tree; nothing is drawn.
// Autoresizing masks are applied when a view's size changes; LayoutSubviews runs on a layout pass
// (LayoutIfNeeded, or the host's pass after the main loop).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using CoreAnimation;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace UIKit
{
	public delegate void UICompletionHandler (bool finished);

	public class UIView : UIResponder, IEnumerable<UIView>
	{
		readonly List<UIView> subviews = new List<UIView> ();
		readonly List<UIGestureRecognizer> recognizers = new List<UIGestureRecognizer> ();
		readonly List<NSLayoutConstraint> constraints = new List<NSLayoutConstraint> ();
		CGRect frame;
		CGRect bounds;
		CALayer layer;
		bool needsLayout = true;

		public UIView () { }
		public UIView (NSCoder coder) : base (coder) { }
		public UIView (CGRect frame) { Frame = frame; }
		protected UIView (NSObjectFlag t) : base (t) { }
		protected internal UIView (IntPtr handle) : base (handle) { }

		public virtual CGRect Frame {
			get => frame;
			set {
				var old = bounds.Size;
				frame = value;
				bounds = new CGRect (bounds.X, bounds.Y, value.Width, value.Height);
				SizeChanged (old);
			}
		}

		public virtual CGRect Bounds {
			get => bounds;
			set {
				var old = bounds.Size;
				bounds = value;
				frame = new CGRect (frame.GetMidX () - value.Width / 2, frame.GetMidY () - value.Height / 2, value.Width, value.Height);
				SizeChanged (old);
			}
		}

		public virtual CGPoint Center {
			get => new CGPoint (frame.GetMidX (), frame.GetMidY ());
			set => frame = new CGRect (value.X - frame.Width / 2, value.Y - frame.Height / 2, frame.Width, frame.Height);
		}

		void SizeChanged (CGSize old)
		{
			if (old == bounds.Size)
				return;
			needsLayout = true;
			if (AutoresizesSubviews)
				foreach (var v in subviews.ToArray ())
					v.Autoresize (old, bounds.Size);
		}

		/// <summary>Moves and sizes the view as its mask asks when its superview's size changes from old to now.</summary>
		void Autoresize (CGSize old, CGSize now)
		{
			var mask = AutoresizingMask;
			if (mask == UIViewAutoresizing.None)
				return;
			var f = Frame;
			Resize (ref f.X, ref f.Width, now.Width - old.Width, old.Width,
				mask.HasFlag (UIViewAutoresizing.FlexibleLeftMargin), mask.HasFlag (UIViewAutoresizing.FlexibleWidth), mask.HasFlag (UIViewAutoresizing.FlexibleRightMargin));
			Resize (ref f.Y, ref f.Height, now.Height - old.Height, old.Height,
				mask.HasFlag (UIViewAutoresizing.FlexibleTopMargin), mask.HasFlag (UIViewAutoresizing.FlexibleHeight), mask.HasFlag (UIViewAutoresizing.FlexibleBottomMargin));
			if (f != Frame)
				Frame = f;
		}

		/// <summary>Shares the change of the superview's size between the flexible parts (margins, size) in
		/// proportion to their old lengths, as UIKit does.</summary>
		static void Resize (ref nfloat pos, ref nfloat size, nfloat delta, nfloat oldTotal, bool flexStart, bool flexSize, bool flexEnd)
		{
			int n = (flexStart ? 1 : 0) + (flexSize ? 1 : 0) + (flexEnd ? 1 : 0);
			if (delta == 0 || n == 0)
				return;
			var start = pos;
			var oldSize = size;
			var end = oldTotal - pos - size;
			nfloat parts = (flexStart ? start : 0) + (flexSize ? oldSize : 0) + (flexEnd ? end : 0);
			if (flexStart)
				pos += parts > 0 ? delta * start / parts : delta / n;
			if (flexSize)
				size += parts > 0 ? delta * oldSize / parts : delta / n;
		}

		public virtual CGAffineTransform Transform { get; set; } = CGAffineTransform.MakeIdentity ();
		public virtual CALayer Layer => layer ?? (layer = new CALayer { Frame = Frame });
		public virtual UIViewAutoresizing AutoresizingMask { get; set; }
		public virtual bool AutoresizesSubviews { get; set; } = true;
		public virtual UIViewContentMode ContentMode { get; set; }
		public virtual bool Opaque { get; set; } = true;
		public virtual bool Hidden { get; set; }
		public virtual nfloat Alpha { get; set; } = 1;
		public virtual UIColor BackgroundColor { get; set; }
		public virtual UIColor TintColor { get; set; }
		public virtual nint Tag { get; set; }
		public virtual bool UserInteractionEnabled { get; set; } = true;
		public virtual UIAccessibilityTrait AccessibilityTraits { get; set; }
		public virtual bool AccessibilityElementsHidden { get; set; }
		public virtual bool MultipleTouchEnabled { get; set; }
		public virtual bool ExclusiveTouch { get; set; }
		public virtual bool ClipsToBounds { get; set; }
		public virtual bool AutosizesSubviews { get; set; } = true;
		/// <summary>The space kept free inside the edges for content; 8 points a side, as iOS has it.</summary>
		public virtual UIEdgeInsets LayoutMargins { get; set; } = new UIEdgeInsets (8, 8, 8, 8);
		public virtual bool ClearsContextBeforeDrawing { get; set; } = true;
		public virtual nfloat ContentScaleFactor { get; set; } = 1;
		public virtual bool TranslatesAutoresizingMaskIntoConstraints { get; set; } = true;

		T Anchor<T> (NSLayoutAttribute attribute) where T : NSLayoutAnchor<T>, new () => new T { Item = this, Attribute = attribute };
		public NSLayoutYAxisAnchor TopAnchor => Anchor<NSLayoutYAxisAnchor> (NSLayoutAttribute.Top);
		public NSLayoutYAxisAnchor BottomAnchor => Anchor<NSLayoutYAxisAnchor> (NSLayoutAttribute.Bottom);
		public NSLayoutXAxisAnchor LeadingAnchor => Anchor<NSLayoutXAxisAnchor> (NSLayoutAttribute.Leading);
		public NSLayoutXAxisAnchor TrailingAnchor => Anchor<NSLayoutXAxisAnchor> (NSLayoutAttribute.Trailing);
		public NSLayoutDimension WidthAnchor => Anchor<NSLayoutDimension> (NSLayoutAttribute.Width);
		public NSLayoutDimension HeightAnchor => Anchor<NSLayoutDimension> (NSLayoutAttribute.Height);
		public virtual string AccessibilityIdentifier { get; set; }
		public virtual string AccessibilityLabel { get; set; }
		public virtual string AccessibilityValue { get; set; }
		public virtual bool IsAccessibilityElement { get; set; }
		public virtual UIView Superview { get; private set; }

		// The controller whose root view this is: the next responder after the view, as on iOS.
		internal UIViewController owningController;
		public override UIResponder NextResponder => (UIResponder) owningController ?? Superview;
		public virtual UIView [] Subviews => subviews.ToArray ();
		public virtual UIGestureRecognizer [] GestureRecognizers {
			get => recognizers.Count == 0 ? null : recognizers.ToArray ();
			set {
				foreach (var r in recognizers.ToArray ())
					RemoveGestureRecognizer (r);
				if (value != null)
					foreach (var r in value)
						AddGestureRecognizer (r);
			}
		}
		public virtual NSLayoutConstraint [] Constraints => constraints.ToArray ();
		public bool NeedsDisplay { get; private set; }

		/// <summary>The window this view is in, or null when it is not in a window.</summary>
		public virtual UIWindow Window {
			get {
				for (var v = this; v != null; v = v.Superview)
					if (v is UIWindow w)
						return w;
				return null;
			}
		}

		public virtual void AddSubview (UIView view)
		{
			InsertAt (view, subviews.Count);
		}

		public void Add (UIView view) => AddSubview (view);
		public void AddSubviews (params UIView [] views)
		{
			if (views != null)
				foreach (var v in views)
					AddSubview (v);
		}

		void InsertAt (UIView view, int index)
		{
			if (view == null || view == this)
				return;
			var window = Window;
			if (view.Superview != this)
				view.WillMoveToSuperview (this);
			if (view.Window != window)
				view.WillMoveToWindow (window);
			var oldSuper = view.Superview;
			if (oldSuper == this) {
				var at = subviews.IndexOf (view);
				subviews.RemoveAt (at);
				if (at < index)
					index--;
			} else if (oldSuper != null) {
				oldSuper.WillRemoveSubview (view);
				oldSuper.subviews.Remove (view);
				oldSuper.needsLayout = true;
			}
			subviews.Insert (Math.Max (0, Math.Min (index, subviews.Count)), view);
			view.Superview = this;
			needsLayout = true;
			if (oldSuper != this) {
				view.MovedToSuperview ();
				view.MovedToWindowTree ();
				SubviewAdded (view);
			}
		}

		void MovedToWindowTree ()
		{
			MovedToWindow ();
			foreach (var v in subviews.ToArray ())
				v.MovedToWindowTree ();
		}

		public virtual void InsertSubview (UIView view, nint atIndex) => InsertAt (view, (int) atIndex);

		public virtual void InsertSubviewAbove (UIView view, UIView siblingSubview)
		{
			var i = subviews.IndexOf (siblingSubview);
			InsertAt (view, i < 0 ? subviews.Count : i + 1);
		}

		public virtual void InsertSubviewBelow (UIView view, UIView siblingSubview)
		{
			var i = subviews.IndexOf (siblingSubview);
			InsertAt (view, i < 0 ? 0 : i);
		}

		public virtual void BringSubviewToFront (UIView view)
		{
			if (subviews.Remove (view))
				subviews.Add (view);
		}

		public virtual void SendSubviewToBack (UIView view)
		{
			if (subviews.Remove (view))
				subviews.Insert (0, view);
		}

		public virtual void ExchangeSubview (nint atIndex, nint withSubviewAtIndex)
		{
			var a = subviews [(int) atIndex];
			subviews [(int) atIndex] = subviews [(int) withSubviewAtIndex];
			subviews [(int) withSubviewAtIndex] = a;
		}

		public virtual void RemoveFromSuperview ()
		{
			var parent = Superview;
			if (parent == null)
				return;
			WillMoveToSuperview (null);
			if (parent.Window != null)
				WillMoveToWindow (null);
			parent.WillRemoveSubview (this);
			parent.subviews.Remove (this);
			parent.needsLayout = true;
			Superview = null;
			MovedToSuperview ();
			MovedToWindowTree ();
		}

		public virtual void WillRemoveSubview (UIView uiview) { }
		public virtual void SubviewAdded (UIView uiview) { }
		public virtual void WillMoveToSuperview (UIView newsuper) { }
		public virtual void MovedToSuperview () { }
		public virtual void WillMoveToWindow (UIWindow window) { }
		public virtual void MovedToWindow () { }

		public virtual bool IsDescendantOfView (UIView view)
		{
			for (var v = this; v != null; v = v.Superview)
				if (v == view)
					return true;
			return false;
		}

		public virtual UIView ViewWithTag (nint tag)
		{
			if (Tag == tag)
				return this;
			foreach (var v in subviews) {
				var found = v.ViewWithTag (tag);
				if (found != null)
					return found;
			}
			return null;
		}

		public virtual void AddGestureRecognizer (UIGestureRecognizer gestureRecognizer)
		{
			if (gestureRecognizer == null || recognizers.Contains (gestureRecognizer))
				return;
			gestureRecognizer.View?.RemoveGestureRecognizer (gestureRecognizer);
			recognizers.Add (gestureRecognizer);
			gestureRecognizer.View = this;
		}

		public virtual void RemoveGestureRecognizer (UIGestureRecognizer gestureRecognizer)
		{
			if (gestureRecognizer != null && recognizers.Remove (gestureRecognizer))
				gestureRecognizer.View = null;
		}

		public virtual void AddConstraint (NSLayoutConstraint constraint)
		{
			if (constraint != null) {
				constraints.Add (constraint);
				constraint.Active = true;
			}
		}

		public virtual void AddConstraints (NSLayoutConstraint [] constraints)
		{
			foreach (var c in constraints ?? new NSLayoutConstraint [0])
				AddConstraint (c);
		}

		public virtual void RemoveConstraint (NSLayoutConstraint constraint)
		{
			if (constraints.Remove (constraint))
				constraint.Active = false;
		}

		public virtual void RemoveConstraints (NSLayoutConstraint [] constraints)
		{
			foreach (var c in constraints ?? new NSLayoutConstraint [0])
				RemoveConstraint (c);
		}

		public virtual void SetNeedsDisplay () => NeedsDisplay = true;
		public virtual void SetNeedsDisplayInRect (CGRect rect) => NeedsDisplay = true;
		public virtual void SetNeedsLayout () => needsLayout = true;
		public virtual void LayoutSubviews () { }
		public virtual void Draw (CGRect rect) => NeedsDisplay = false;
		public virtual void UpdateConstraints () { }
		public virtual void SetNeedsUpdateConstraints () { }

		/// <summary>The layout pass: LayoutSubviews on this view when it needs layout, then on its subviews.</summary>
		public virtual void LayoutIfNeeded ()
		{
			if (needsLayout) {
				needsLayout = false;
				LayoutSubviews ();
			}
			foreach (var v in subviews.ToArray ())
				v.LayoutIfNeeded ();
		}

		public virtual CGSize SizeThatFits (CGSize size) => Bounds.Size;
		public virtual void SizeToFit ()
		{
			var s = SizeThatFits (Bounds.Size);
			Frame = new CGRect (Frame.X, Frame.Y, s.Width, s.Height);
		}
		public virtual CGSize IntrinsicContentSize => new CGSize (-1, -1);
		readonly Dictionary<UILayoutConstraintAxis, float> hugging = new Dictionary<UILayoutConstraintAxis, float> ();
		readonly Dictionary<UILayoutConstraintAxis, float> compressionResistance = new Dictionary<UILayoutConstraintAxis, float> ();
		public virtual void SetContentHuggingPriority (float priority, UILayoutConstraintAxis axis) => hugging [axis] = priority;
		public virtual float ContentHuggingPriority (UILayoutConstraintAxis axis) => hugging.TryGetValue (axis, out var p) ? p : 250;
		public virtual void SetContentCompressionResistancePriority (float priority, UILayoutConstraintAxis axis) => compressionResistance [axis] = priority;
		public virtual float ContentCompressionResistancePriority (UILayoutConstraintAxis axis) => compressionResistance.TryGetValue (axis, out var p) ? p : 750;
		public virtual void InvalidateIntrinsicContentSize () => SetNeedsLayout ();

		/// <summary>This view's origin in the coordinates of its window (or of its topmost superview).</summary>
		CGPoint OriginInRoot ()
		{
			nfloat x = 0, y = 0;
			for (var v = this; v != null; v = v.Superview) {
				if (v.Superview != null || !(v is UIWindow)) {
					x += v.Frame.X;
					y += v.Frame.Y;
				}
				x -= v.Bounds.X;
				y -= v.Bounds.Y;
			}
			return new CGPoint (x, y);
		}

		public virtual CGPoint ConvertPointToView (CGPoint point, UIView toView)
		{
			var a = OriginInRoot ();
			var b = toView?.OriginInRoot () ?? CGPoint.Empty;
			return new CGPoint (point.X + a.X - b.X, point.Y + a.Y - b.Y);
		}

		public virtual CGPoint ConvertPointFromView (CGPoint point, UIView fromView)
		{
			if (fromView != null)
				return fromView.ConvertPointToView (point, this);
			var a = OriginInRoot ();
			return new CGPoint (point.X - a.X, point.Y - a.Y);
		}

		public virtual CGRect ConvertRectToView (CGRect rect, UIView toView) => new CGRect (ConvertPointToView (rect.Location, toView), rect.Size);
		public virtual CGRect ConvertRectFromView (CGRect rect, UIView fromView) => new CGRect (ConvertPointFromView (rect.Location, fromView), rect.Size);

		public virtual bool PointInside (CGPoint point, UIEvent uievent) => Bounds.Contains (point);

		/// <summary>The deepest visible, interactive subview that contains the point (in this view's coordinates).</summary>
		public virtual UIView HitTest (CGPoint point, UIEvent uievent)
		{
			if (Hidden || !UserInteractionEnabled || Alpha < 0.01f || !PointInside (point, uievent))
				return null;
			for (int i = subviews.Count - 1; i >= 0; i--) {
				var v = subviews [i];
				var hit = v.HitTest (new CGPoint (point.X - Bounds.X - v.Frame.X + v.Bounds.X, point.Y - Bounds.Y - v.Frame.Y + v.Bounds.Y), uievent);
				if (hit != null)
					return hit;
			}
			return this;
		}

		public virtual bool EndEditing (bool force)
		{
			var ok = true;
			if (IsFirstResponder)
				ok = ResignFirstResponder ();
			foreach (var v in subviews.ToArray ())
				ok &= v.EndEditing (force);
			return ok;
		}

		// Text measuring (UIKit's NSString drawing additions); nothing is drawn.
		public CGSize StringSize (string str, UIFont font) => UIStringMetrics.Measure (str, font, CGSize.Empty, UILineBreakMode.Clip);
		public CGSize StringSize (string str, UIFont font, nfloat forWidth, UILineBreakMode breakMode) => UIStringMetrics.Measure (str, font, new CGSize (forWidth, 0), breakMode, 1);
		public CGSize StringSize (string str, UIFont font, CGSize constrainedToSize) => UIStringMetrics.Measure (str, font, constrainedToSize, UILineBreakMode.WordWrap);
		public CGSize StringSize (string str, UIFont font, CGSize constrainedToSize, UILineBreakMode lineBreakMode) => UIStringMetrics.Measure (str, font, constrainedToSize, lineBreakMode);
		public CGSize DrawString (string str, CGPoint point, UIFont font) => StringSize (str, font);
		public CGSize DrawString (string str, CGRect rect, UIFont font) => StringSize (str, font, rect.Size);
		public CGSize DrawString (string str, CGRect rect, UIFont font, UILineBreakMode mode, UITextAlignment alignment) => StringSize (str, font, rect.Size, mode);

		public virtual UIView SnapshotView (bool afterScreenUpdates) => new UIView (Bounds);

		// Animations: the animation block sets the final values at once; the completion runs on the main loop.

		static int animationNesting;
		static readonly Stack<AnimationBlock> blocks = new Stack<AnimationBlock> ();

		class AnimationBlock
		{
			public NSObject Delegate;
			public Selector DidStop;
			public Selector WillStart;
			public string Id;
		}

		public static bool AnimationsEnabled { get; private set; } = true;
		public static void SetAnimationsEnabled (bool enabled) => AnimationsEnabled = enabled;
		public static bool IsAnimating => animationNesting > 0;

		public static void PerformWithoutAnimation (Action actionsWithoutAnimation) => actionsWithoutAnimation?.Invoke ();

		public static void Animate (double duration, Action animation) => Animate (duration, 0, UIViewAnimationOptions.CurveEaseInOut, animation, null);
		public static void Animate (double duration, Action animation, Action completion) => Animate (duration, 0, UIViewAnimationOptions.CurveEaseInOut, animation, completion);
		public static void Animate (double duration, double delay, UIViewAnimationOptions options, Action animation, Action completion) =>
			AnimateNotify (duration, delay, options, animation, completion == null ? null : finished => completion ());

		public static void AnimateNotify (double duration, Action animation, UICompletionHandler completion) => AnimateNotify (duration, 0, UIViewAnimationOptions.CurveEaseInOut, animation, completion);

		public static void AnimateNotify (double duration, double delay, UIViewAnimationOptions options, Action animation, UICompletionHandler completion)
		{
			animationNesting++;
			try {
				animation?.Invoke ();
			} finally {
				animationNesting--;
			}
			if (completion != null)
				NSRunLoop.Main.Enqueue (() => completion (true));
		}

		public static void AnimateNotify (double duration, double delay, nfloat springWithDampingRatio, nfloat initialSpringVelocity, UIViewAnimationOptions options, Action animations, UICompletionHandler completion) =>
			AnimateNotify (duration, delay, options, animations, completion);

		public static System.Threading.Tasks.Task AnimateAsync (double duration, Action animation)
		{
			var done = new System.Threading.Tasks.TaskCompletionSource<bool> ();
			AnimateNotify (duration, animation, finished => done.SetResult (finished));
			return done.Task;
		}

		public static void Transition (UIView withView, double duration, UIViewAnimationOptions options, Action animation, Action completion) =>
			Animate (duration, 0, options, animation, completion);

		/// <summary>Replaces fromView by toView in fromView's superview (or hides/shows them with ShowHideTransitionViews).</summary>
		public static void Transition (UIView fromView, UIView toView, double duration, UIViewAnimationOptions options, Action completion)
		{
			if (options.HasFlag (UIViewAnimationOptions.ShowHideTransitionViews)) {
				fromView.Hidden = true;
				toView.Hidden = false;
			} else {
				var parent = fromView.Superview;
				if (parent != null) {
					parent.InsertSubviewAbove (toView, fromView);
					fromView.RemoveFromSuperview ();
				}
			}
			if (completion != null)
				NSRunLoop.Main.Enqueue (completion);
		}

		public static void BeginAnimations (string animationID) => BeginAnimations (animationID, IntPtr.Zero);

		public static void BeginAnimations (string animationID, IntPtr context)
		{
			animationNesting++;
			blocks.Push (new AnimationBlock { Id = animationID });
		}

		/// <summary>Ends the block; the delegate's will-start and did-stop selectors are called on the main loop.</summary>
		public static void CommitAnimations ()
		{
			if (blocks.Count == 0)
				return;
			animationNesting--;
			var b = blocks.Pop ();
			if (b.Delegate == null)
				return;
			NSRunLoop.Main.Enqueue (() => {
				CallSelector (b.Delegate, b.WillStart, b.Id, false);
				CallSelector (b.Delegate, b.DidStop, b.Id, true);
			});
		}

		static void CallSelector (NSObject target, Selector sel, string id, bool finished)
		{
			if (target == null || sel == null)
				return;
			var method = target.GetType ().GetMethods (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
				.FirstOrDefault (m => m.GetCustomAttributes (typeof (ExportAttribute), true).OfType<ExportAttribute> ().Any (e => e.Selector == sel.Name));
			if (method == null)
				return;
			var ps = method.GetParameters ();
			var args = new object [ps.Length];
			if (ps.Length > 0)
				args [0] = ps [0].ParameterType == typeof (string) ? (object) id : new NSString (id ?? "");
			if (ps.Length > 1)
				args [1] = ps [1].ParameterType == typeof (bool) ? (object) finished : NSNumber.FromBoolean (finished);
			method.Invoke (target, args);
		}

		public static void SetAnimationDelegate (NSObject del)
		{
			if (blocks.Count > 0)
				blocks.Peek ().Delegate = del;
		}

		public static void SetAnimationDidStopSelector (Selector selector)
		{
			if (blocks.Count > 0)
				blocks.Peek ().DidStop = selector;
		}

		public static void SetAnimationWillStartSelector (Selector selector)
		{
			if (blocks.Count > 0)
				blocks.Peek ().WillStart = selector;
		}

		public static void SetAnimationDuration (double duration) { }
		public static void SetAnimationDelay (double delay) { }
		public static void SetAnimationCurve (UIViewAnimationCurve curve) { }
		public static void SetAnimationRepeatCount (float repeatCount) { }
		public static void SetAnimationRepeatAutoreverses (bool repeatAutoreverses) { }
		public static void SetAnimationBeginsFromCurrentState (bool fromCurrentState) { }
		public static void SetAnimationTransition (UIViewAnimationTransition transition, UIView forView, bool cache) { }

		public IEnumerator<UIView> GetEnumerator () => subviews.GetEnumerator ();
		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator () => subviews.GetEnumerator ();

		protected override void Dispose (bool disposing)
		{
			base.Dispose (disposing);
		}
	}
}
