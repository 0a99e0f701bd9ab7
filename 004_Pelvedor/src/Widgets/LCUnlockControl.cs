using System;
using CoreGraphics;
using UIKit;
using Foundation;

namespace Pelvedor.Widgets
{
	/// <summary>
	/// Base for the views that take unlock input; subclasses build their subviews in Initialize and
	/// release them in CleanUp.
	/// </summary>
	internal abstract class LCUnlockControl : UIView
	{
		protected internal LCUnlockController unlockController;
		Pelvedor.DataModel.ContentLock contentLock;

		internal virtual bool Unlock(ArgumentStore arguments) { contentLock.Unlock(arguments); return !contentLock.IsLocked; }
		internal abstract void Initialize();
		internal abstract void CleanUp();

		public LCUnlockControl(CGRect frame)
			: base(frame)
		{}

		protected LCUnlockControl(IntPtr ptr) : base(ptr) {}

		protected LCUnlockControl() : base(UIScreen.MainScreen.Bounds) {}

		/// <summary>
		/// Setting the lock runs Initialize, so unlockController must already be set, as the object
		/// initializers in LCUnlockController do.
		/// </summary>
		internal Pelvedor.DataModel.ContentLock ContentLock
		{
			set
			{
				contentLock = value;
				Initialize();
			}
		}

		public LCUnlockControl(Pelvedor.DataModel.ContentLock instance)
			: base()
		{
			this.contentLock = instance;
		}

	}
}
