// Stand-in of the iOS SDK: animations, kept as their values; they end at once when the main loop runs.
using System;
using Foundation;

namespace CoreAnimation
{
	public class CAAnimation : NSObject
	{
		public CAAnimation () { }

		public static CAAnimation CreateAnimation () => new CAAnimation ();

		static readonly System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew ();

		/// <summary>The seconds the animation clock has run.</summary>
		public static double CurrentMediaTime () => clock.Elapsed.TotalSeconds;

		public virtual double Duration { get; set; }
		public virtual double BeginTime { get; set; }
		public virtual float RepeatCount { get; set; }
		public virtual bool AutoReverses { get; set; }
		public virtual bool RemovedOnCompletion { get; set; } = true;
		public virtual string FillMode { get; set; }
		public virtual CAMediaTimingFunction TimingFunction { get; set; }
		public virtual NSObject Delegate { get; set; }

		public event EventHandler AnimationStarted;
		public event EventHandler<CAAnimationStateEventArgs> AnimationStopped;

		/// <summary>Raises AnimationStarted and then AnimationStopped (finished).</summary>
		internal void Run ()
		{
			AnimationStarted?.Invoke (this, EventArgs.Empty);
			AnimationStopped?.Invoke (this, new CAAnimationStateEventArgs (true));
		}
	}

	public class CAPropertyAnimation : CAAnimation
	{
		public virtual string KeyPath { get; set; }
		public virtual bool Additive { get; set; }
		public virtual bool Cumulative { get; set; }
	}

	public class CABasicAnimation : CAPropertyAnimation
	{
		public static CABasicAnimation FromKeyPath (string path) => new CABasicAnimation { KeyPath = path };

		public virtual NSObject From { get; set; }
		public virtual NSObject To { get; set; }
		public virtual NSObject By { get; set; }
		public void SetFrom (NSObject value) => From = value;
		public void SetTo (NSObject value) => To = value;
		public void SetBy (NSObject value) => By = value;
		public void SetFrom (ObjCRuntime.INativeObject value) => From = value as NSObject;
		public void SetTo (ObjCRuntime.INativeObject value) => To = value as NSObject;
	}

	public class CAKeyFrameAnimation : CAPropertyAnimation
	{
		public static CAKeyFrameAnimation FromKeyPath (string path) => new CAKeyFrameAnimation { KeyPath = path };

		public virtual NSObject [] Values { get; set; }
		public virtual void SetValues (ObjCRuntime.INativeObject [] value) { NativeValues = value; }
		internal ObjCRuntime.INativeObject [] NativeValues { get; private set; }
		public virtual NSNumber [] KeyTimes { get; set; }
		public virtual CAMediaTimingFunction [] TimingFunctions { get; set; }
	}

	public class CAAnimationGroup : CAAnimation
	{
		public static CAAnimationGroup CreateAnimation () => new CAAnimationGroup ();

		public virtual CAAnimation [] Animations { get; set; }
	}

	public class CATransition : CAAnimation
	{
		public static new CATransition CreateAnimation () => new CATransition ();

		public static NSString TransitionFade { get; } = new NSString ("fade");
		public static NSString TransitionMoveIn { get; } = new NSString ("moveIn");
		public static NSString TransitionPush { get; } = new NSString ("push");
		public static NSString TransitionReveal { get; } = new NSString ("reveal");
		public static NSString TransitionFromRight { get; } = new NSString ("fromRight");
		public static NSString TransitionFromLeft { get; } = new NSString ("fromLeft");
		public static NSString TransitionFromTop { get; } = new NSString ("fromTop");
		public static NSString TransitionFromBottom { get; } = new NSString ("fromBottom");

		public virtual string Type { get; set; } = TransitionFade;
		public virtual string SubType { get; set; }
		public virtual float StartProgress { get; set; }
		public virtual float EndProgress { get; set; } = 1;
	}

	/// <summary>Groups layer changes; they take effect at once here, and the completion runs on the main loop.</summary>
	public class CATransaction : NSObject
	{
		static Action completion;

		public static void Begin () => completion = null;

		public static void Commit ()
		{
			var c = completion;
			completion = null;
			if (c != null)
				NSRunLoop.Main.Enqueue (c);
		}

		public static void Flush () { }
		public static double AnimationDuration { get; set; } = 0.25;
		public static bool DisableActions { get; set; }
		public static Action CompletionBlock { get => completion; set => completion = value; }
	}

	public class CAAnimationStateEventArgs : EventArgs
	{
		public CAAnimationStateEventArgs (bool finished) { Finished = finished; }

		public bool Finished { get; set; }
	}

	public class CAMediaTimingFunction : NSObject
	{
		CAMediaTimingFunction (string name) { Name = name; }

		public string Name { get; }

		public static CAMediaTimingFunction FromName (NSString name) => new CAMediaTimingFunction (name);

		public static NSString Linear { get; } = new NSString ("linear");
		public static NSString EaseIn { get; } = new NSString ("easeIn");
		public static NSString EaseOut { get; } = new NSString ("easeOut");
		public static NSString EaseInEaseOut { get; } = new NSString ("easeInEaseOut");
		public static NSString Default { get; } = new NSString ("default");
	}
}
