// Stand-in of the iOS SDK: the root object. There is no native side; Handle is zero.
using System;
using ObjCRuntime;

namespace Foundation
{
	public class NSObject : INativeObject, IDisposable, IEquatable<NSObject>
	{
		public NSObject () { }
		public NSObject (NSCoder coder) { }
		protected NSObject (IntPtr handle) { }

		public virtual IntPtr Handle => IntPtr.Zero;
		public virtual string Description => ToString ();

		public void Dispose ()
		{
			Dispose (true);
			GC.SuppressFinalize (this);
		}

		protected virtual void Dispose (bool disposing)
		{
		}

		public bool Equals (NSObject other) => ReferenceEquals (this, other);
	}
}
