// Stand-in of the iOS SDK: a control keeps its handlers per event; SendActionForControlEvents fires them
// (that is how a tap is made here).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace UIKit
{
	public class UIControl : UIView
	{
		readonly List<KeyValuePair<UIControlEvent, EventHandler>> handlers = new List<KeyValuePair<UIControlEvent, EventHandler>> ();
		readonly List<Tuple<UIControlEvent, NSObject, Selector, Action>> selectors = new List<Tuple<UIControlEvent, NSObject, Selector, Action>> ();
		bool enabled = true;

		public UIControl () { }
		public UIControl (CGRect frame) : base (frame) { }
		public UIControl (NSCoder coder) : base (coder) { }
		protected UIControl (NSObjectFlag t) : base (t) { }
		protected internal UIControl (IntPtr handle) : base (handle) { }

		public virtual bool Enabled { get => enabled; set => enabled = value; }
		public virtual bool Selected { get; set; }
		public virtual bool Highlighted { get; set; }
		public virtual bool Tracking => false;
		public virtual bool TouchInside => false;
		public virtual UIControlContentVerticalAlignment VerticalAlignment { get; set; }
		public virtual UIControlContentHorizontalAlignment HorizontalAlignment { get; set; }

		public virtual UIControlState State =>
			(Highlighted ? UIControlState.Highlighted : 0) | (Enabled ? 0 : UIControlState.Disabled) | (Selected ? UIControlState.Selected : 0);

		public virtual UIControlEvent AllControlEvents =>
			handlers.Aggregate ((UIControlEvent) 0, (a, h) => a | h.Key) | selectors.Aggregate ((UIControlEvent) 0, (a, s) => a | s.Item1);

		public void AddTarget (EventHandler notification, UIControlEvent events)
		{
			if (notification != null)
				handlers.Add (new KeyValuePair<UIControlEvent, EventHandler> (events, notification));
		}

		public void RemoveTarget (EventHandler notification, UIControlEvent events)
		{
			var i = handlers.FindLastIndex (h => h.Key == events && h.Value == notification);
			if (i >= 0)
				handlers.RemoveAt (i);
		}

		/// <summary>Calls the target's method exported under the selector's name (or named like it).</summary>
		public virtual void AddTarget (NSObject target, Selector sel, UIControlEvent events)
		{
			var method = target?.GetType ().GetMethods (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
				.FirstOrDefault (m => m.GetCustomAttributes (typeof (ExportAttribute), true).OfType<ExportAttribute> ().Any (e => e.Selector == sel?.Name))
				?? target?.GetType ().GetMethod (sel?.Name?.TrimEnd (':') ?? "", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (method == null)
				return;
			selectors.Add (Tuple.Create<UIControlEvent, NSObject, Selector, Action> (events, target, sel,
				() => method.Invoke (target, method.GetParameters ().Length == 0 ? new object [0] : new object [] { this })));
		}

		public virtual void RemoveTarget (NSObject target, Selector sel, UIControlEvent events) =>
			selectors.RemoveAll (s => (target == null || s.Item2 == target) && (sel == null || s.Item3?.Name == sel.Name) && (s.Item1 & events) != 0);

		/// <summary>Fires every handler added for any of the events, in the order they were added.</summary>
		public virtual void SendActionForControlEvents (UIControlEvent events)
		{
			foreach (var h in handlers.ToArray ())
				if ((h.Key & events) != 0)
					h.Value (this, EventArgs.Empty);
			foreach (var s in selectors.ToArray ())
				if ((s.Item1 & events) != 0)
					s.Item4 ();
		}

		public event EventHandler TouchDown { add => AddTarget (value, UIControlEvent.TouchDown); remove => RemoveTarget (value, UIControlEvent.TouchDown); }
		public event EventHandler TouchDownRepeat { add => AddTarget (value, UIControlEvent.TouchDownRepeat); remove => RemoveTarget (value, UIControlEvent.TouchDownRepeat); }
		public event EventHandler TouchDragInside { add => AddTarget (value, UIControlEvent.TouchDragInside); remove => RemoveTarget (value, UIControlEvent.TouchDragInside); }
		public event EventHandler TouchDragOutside { add => AddTarget (value, UIControlEvent.TouchDragOutside); remove => RemoveTarget (value, UIControlEvent.TouchDragOutside); }
		public event EventHandler TouchDragEnter { add => AddTarget (value, UIControlEvent.TouchDragEnter); remove => RemoveTarget (value, UIControlEvent.TouchDragEnter); }
		public event EventHandler TouchDragExit { add => AddTarget (value, UIControlEvent.TouchDragExit); remove => RemoveTarget (value, UIControlEvent.TouchDragExit); }
		public event EventHandler TouchUpInside { add => AddTarget (value, UIControlEvent.TouchUpInside); remove => RemoveTarget (value, UIControlEvent.TouchUpInside); }
		public event EventHandler TouchUpOutside { add => AddTarget (value, UIControlEvent.TouchUpOutside); remove => RemoveTarget (value, UIControlEvent.TouchUpOutside); }
		public event EventHandler TouchCancel { add => AddTarget (value, UIControlEvent.TouchCancel); remove => RemoveTarget (value, UIControlEvent.TouchCancel); }
		public event EventHandler ValueChanged { add => AddTarget (value, UIControlEvent.ValueChanged); remove => RemoveTarget (value, UIControlEvent.ValueChanged); }
		public event EventHandler PrimaryActionTriggered { add => AddTarget (value, UIControlEvent.PrimaryActionTriggered); remove => RemoveTarget (value, UIControlEvent.PrimaryActionTriggered); }
		public event EventHandler EditingDidBegin { add => AddTarget (value, UIControlEvent.EditingDidBegin); remove => RemoveTarget (value, UIControlEvent.EditingDidBegin); }
		public event EventHandler EditingChanged { add => AddTarget (value, UIControlEvent.EditingChanged); remove => RemoveTarget (value, UIControlEvent.EditingChanged); }
		public event EventHandler EditingDidEnd { add => AddTarget (value, UIControlEvent.EditingDidEnd); remove => RemoveTarget (value, UIControlEvent.EditingDidEnd); }
		public event EventHandler EditingDidEndOnExit { add => AddTarget (value, UIControlEvent.EditingDidEndOnExit); remove => RemoveTarget (value, UIControlEvent.EditingDidEndOnExit); }
		public event EventHandler AllTouchEvents { add => AddTarget (value, UIControlEvent.AllTouchEvents); remove => RemoveTarget (value, UIControlEvent.AllTouchEvents); }
		public event EventHandler AllEditingEvents { add => AddTarget (value, UIControlEvent.AllEditingEvents); remove => RemoveTarget (value, UIControlEvent.AllEditingEvents); }
		public event EventHandler AllEvents { add => AddTarget (value, UIControlEvent.AllEvents); remove => RemoveTarget (value, UIControlEvent.AllEvents); }

		public virtual bool BeginTracking (UITouch uitouch, UIEvent uievent) => true;
		public virtual bool ContinueTracking (UITouch uitouch, UIEvent uievent) => true;
		public virtual void EndTracking (UITouch uitouch, UIEvent uievent) { }
		public virtual void CancelTracking (UIEvent uievent) { }

		/// <summary>The older binding's name of TouchInside.</summary>
		public virtual bool IsTouchInside => TouchInside;
	}
}
