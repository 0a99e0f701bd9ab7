// Stand-in of the iOS SDK: the root object. There is no native side; Handle is zero.
using System;
using ObjCRuntime;

namespace Foundation
{
	public class NSObject : INativeObject, IDisposable, IEquatable<NSObject>
	{
		public NSObject () { }
		public NSObject (NSCoder coder) { }
		protected NSObject (NSObjectFlag flag) { }
		protected internal NSObject (IntPtr handle) { }

		public virtual IntPtr Handle => IntPtr.Zero;
		public virtual string Description => ToString ();
		public virtual Class Class => new Class (GetType ());

		/// <summary>Queues the action on the main loop; when already on it, runs it at once, as iOS does.</summary>
		public void InvokeOnMainThread (Action action)
		{
			if (NSThread.IsMain)
				action ();
			else
				NSRunLoop.Main.Invoke (action);
		}

		public void BeginInvokeOnMainThread (Action action) => NSRunLoop.Main.Enqueue (action);

		public virtual void DoesNotRecognizeSelector (Selector sel)
		{
			throw new InvalidOperationException ("Unrecognized selector: " + sel?.Name);
		}

		public virtual bool IsKindOfClass (Class aClass) => aClass?.Type != null && aClass.Type.IsInstanceOfType (this);

		public static NSObject FromObject (object obj)
		{
			switch (obj) {
			case null: return null;
			case NSObject o: return o;
			case string s: return new NSString (s);
			case bool b: return NSNumber.FromBoolean (b);
			case IConvertible c when !(obj is DateTime): return NSNumber.FromDouble (Convert.ToDouble (c));
			default: return new NSString (obj.ToString ());
			}
		}

		public virtual void WillChangeValue (string forKey) { }
		public virtual void DidChangeValue (string forKey) { }

		/// <summary>Key-value observing: the stand-in reports no changes; disposing the result ends the observation.</summary>
		public virtual IDisposable AddObserver (NSString key, NSKeyValueObservingOptions options, Action<NSObservedChange> observer) => new NSObject ();

		/// <summary>Key-value observing: the stand-in reports no changes, so this is called by no one but the code itself.</summary>
		public virtual void ObserveValue (NSString keyPath, NSObject ofObject, NSDictionary change, IntPtr context) { }

		public virtual void RemoveObserver (NSObject observer, string keyPath) { }

		public void Dispose ()
		{
			Dispose (true);
			GC.SuppressFinalize (this);
		}

		protected virtual void Dispose (bool disposing)
		{
		}

		public bool Equals (NSObject other) => Equals ((object) other);

		/// <summary>Key-value observing by key path: the stand-in's objects report no changes, so ObserveValue is never called by them.</summary>
		public virtual void AddObserver (NSObject observer, string keyPath, NSKeyValueObservingOptions options, IntPtr context) { }

	}

	public class NSObjectFlag
	{
		public static readonly NSObjectFlag Empty = null;
	}
}
