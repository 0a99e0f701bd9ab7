// Stand-in of the iOS SDK: a timer on the main run loop. A one-shot timer fires when the loop reaches it;
// a repeating timer fires while the loop waits for something else and does not keep it alive.
using System;

namespace Foundation
{
	public class NSTimer : NSObject
	{
		readonly Action<NSTimer> action;

		public NSTimer (double seconds, bool repeats, Action<NSTimer> action)
		{
			TimeInterval = seconds;
			Repeats = repeats;
			this.action = action;
			IsValid = true;
		}

		public double TimeInterval { get; }
		public bool Repeats { get; }
		public bool IsValid { get; private set; }
		internal double FireTime { get; set; }

		public static NSTimer CreateTimer (double seconds, Action<NSTimer> action) => new NSTimer (seconds, false, action);
		public static NSTimer CreateTimer (TimeSpan when, Action<NSTimer> action) => new NSTimer (when.TotalSeconds, false, action);
		public static NSTimer CreateRepeatingTimer (double seconds, Action<NSTimer> action) => new NSTimer (seconds, true, action);
		public static NSTimer CreateRepeatingTimer (TimeSpan when, Action<NSTimer> action) => new NSTimer (when.TotalSeconds, true, action);

		public static NSTimer CreateScheduledTimer (double seconds, bool repeats, Action<NSTimer> block) => Schedule (new NSTimer (seconds, repeats, block));
		public static NSTimer CreateScheduledTimer (double seconds, Action<NSTimer> action) => Schedule (new NSTimer (seconds, false, action));
		public static NSTimer CreateScheduledTimer (TimeSpan when, Action<NSTimer> action) => Schedule (new NSTimer (when.TotalSeconds, false, action));
		public static NSTimer CreateRepeatingScheduledTimer (double seconds, Action<NSTimer> action) => Schedule (new NSTimer (seconds, true, action));
		public static NSTimer CreateRepeatingScheduledTimer (TimeSpan when, Action<NSTimer> action) => Schedule (new NSTimer (when.TotalSeconds, true, action));

		static NSTimer Schedule (NSTimer timer)
		{
			NSRunLoop.Main.AddTimer (timer);
			return timer;
		}

		public void Fire ()
		{
			if (!IsValid)
				return;
			if (!Repeats)
				Invalidate ();
			action?.Invoke (this);
		}

		public void Invalidate ()
		{
			IsValid = false;
			NSRunLoop.Main.RemoveTimer (this);
		}

		protected override void Dispose (bool disposing)
		{
			if (disposing)
				Invalidate ();
			base.Dispose (disposing);
		}
	}
}
