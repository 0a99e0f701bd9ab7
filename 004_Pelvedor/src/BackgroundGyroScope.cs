/*
 * Drifts a set of images with the device's rotation to make a moving background. Load enlarges the
 * view past the screen and adds one DWImageView per image name. On the first image callback it
 * starts gyroscope updates and posts ready to the main thread, and each sample then shifts every
 * image view. Appear and the app's return to the foreground start the updates again, while
 * Disappear, entering the background and DoUnwireEvents stop them. The view asks the AppDelegate
 * for background notifications when built and again each time the app comes back.
 */
using System;
using System.Linq;
using UIKit;
using Foundation;
using CoreAnimation;
using CoreGraphics;
using CoreMotion;

namespace Pelvedor
{
	//===========Animations View===================//
	class BackgroundGyroScope : BackgroundColorView, ICanUnwireEvents, IDisposable, INotifyEnterBackground
	{
		string[] images;
		DWImageView[] imageViews; 

		CMMotionManager motion;

		/// <summary>
		/// True while updates are wanted; StartGyro and StopGyro check it so that repeated calls
		/// neither restart nor stop the updates twice.
		/// </summary>
		bool running = false;

		public UIColor StatusBarBackgroundImageColor  { get { return UIColor.Clear; } }

		#region Gyro
		void GyroAction (CMGyroData gyroData, NSError error)
		{
			// Rotation rates are scaled by 300 and applied on every sample: a y rate of 0.02 gives
			// 6, moving every center 6 points left, and an x rate of 0.01 moves it 3 points down.
			double rotUp = gyroData.RotationRate.y*300;
			double rotRight =gyroData.RotationRate.x*300;

			foreach(var imgView in imageViews)
			{
				imgView.Center = new CGPoint (imgView.Center.X - rotUp, imgView.Center.Y + rotRight);
			}
		}

		public BackgroundGyroScope (string[] images) : base()
		{
			this.images = images;

			motion = new CMMotionManager ();
			RegisterForBackgroundNotifications ();
		}

		/// <summary>
		/// Has the app delegate tell this view when the app goes to the background and back.
		/// </summary>
		void RegisterForBackgroundNotifications ()
		{
			var appDelegate = UIApplication.SharedApplication == null ? null : UIApplication.SharedApplication.Delegate as AppDelegate;
			if (appDelegate != null)
				appDelegate.RegisterForBackgroundNotifications (this);
		}

		public void StartGyro ()
		{
			if (!motion.GyroAvailable) {
				return;
			}
			
			if (!running) {
				if (!motion.GyroActive) {
					// One sample every 1/60 second, delivered on the queue that is current at this
					// call.
					motion.GyroUpdateInterval = 1.0 / 60;
					motion.StartGyroUpdates (NSOperationQueue.CurrentQueue, GyroAction);
				}
			}
			
			running = true;
		}

		public void StopGyro ()
		{
			if (running && motion.GyroAvailable) {
				motion.StopGyroUpdates ();
			}
			running = false;
		}
		#endregion
		
		#region loading images

		public override void Load (CGRect rect, Action ready)
		{
			bool any = false;

			// For a 320 by 568 screen this is origin (-32, -56.8) and size 384 by 681.6, a tenth
			// of the screen beyond each edge.
			view.Frame = new CGRect (UIScreen.MainScreen.Bounds.X - UIScreen.MainScreen.Bounds.Width / 10, UIScreen.MainScreen.Bounds.Y - UIScreen.MainScreen.Bounds.Height / 10, UIScreen.MainScreen.Bounds.Width + UIScreen.MainScreen.Bounds.Width / 5, UIScreen.MainScreen.Bounds.Height + UIScreen.MainScreen.Bounds.Height / 5);

			view.ClipsToBounds = false;

			imageViews = images.Select (s => new DWImageView (s, false, (object sender, bool isNotDefaultImage) => {
					// Only the first image callback acts. When ready is null nothing happens here,
					// so Load does not start the gyroscope.
					if(!any)
					{
						if(ready != null)
						{
							StartGyro();

                            view.BeginInvokeOnMainThread (ready);

							any=true;
						}
					}
                })).ToArray ();

			foreach(var imgView in imageViews)
			{
				view.AddSubview (imgView);
			}

		}
		#endregion
		#region animations

		public override void Appear (bool animated)
		{
			// Posted to the main thread, so StartGyro picks up the main queue as its current
			// queue.
			view.BeginInvokeOnMainThread (()=> StartGyro ());
		}

		public override void Disappear(bool animated, Action onGone)
		{
			// The animation group is added to the view's layer, so onGone is called when it finishes.
			AnimationHelper.AnimateWithBounce (1, () => {
				CAAnimationGroup animGroup = new CAAnimationGroup();
				animGroup.AnimationStopped += delegate(object s, CAAnimationStateEventArgs e) {
					if(e.Finished && onGone != null){
						onGone();
					}
				};
				view.Layer.AddAnimation (animGroup, "disappear");

				StopGyro();
			});

		}

		#endregion

		#region boiler plate

		bool disposed;

		void IDisposable.Dispose ()
		{
			if (!disposed) {
				disposed = true;
				((ICanUnwireEvents)this).DoUnwireEvents ();
			}
		}

		public void DoUnwireEvents ()
		{
			StopGyro ();
			motion = null;
		}

		#endregion

		void INotifyEnterBackground.OnAppEnterBackground ()
		{
			StopGyro ();
		}

		void INotifyEnterBackground.OnAppLeaveBackground ()
		{
			StartGyro ();
			// The app drops its listeners once back in front: this view registers again.
			if (!disposed)
				UIApplication.SharedApplication.BeginInvokeOnMainThread (RegisterForBackgroundNotifications);
		}
	}
}
