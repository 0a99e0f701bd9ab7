/*
 * Shows a 320 by 568 splash image and hands control on through the continueWith action. With
 * autoTimeOut, a PulseTimer calls the action once after waittime, or after DEFAULT_WAIT when
 * waittime is 0. With an image address instead, the image is loaded and shown, the action runs,
 * and a second timer starts. FadeOut and RemoveAndClean tear the controller down, and
 * RemoveAndClean disposes the controller itself, so nothing should use it afterwards.
 */
using CoreAnimation;
using System;
using System.Drawing;
using UIKit;
using Foundation;
using CoreGraphics;

namespace Pelvedor
{
	class SplashScreenNewViewController : UIViewController
	{
		private DWImageView splashScreenImage;
		private UIImage defaultSplashScreen;
		/// <summary>
		/// Set to null after each call, so one assigned action runs at most once.
		/// </summary>
		private Action continueWith;
		private bool autoTimeOut;
		private string imageUrl;
		private MediaPlayer.MPMoviePlayerController moviePlayer;
		private PulseTimer timer;
		private int waittime;

		private bool didPlayAnimation;
		private bool tapped;
		internal const int DEFAULT_WAIT = 100;

		private bool animatingSplash;
		private bool clickable;
		private bool cleanedUp;

		public Action ContinueWith {
			set { this.continueWith = value; }
		}

    	public SplashScreenNewViewController () : base()
		{ 
			
		}

		public SplashScreenNewViewController (IntPtr ptr) : base(ptr)
		{ 
			
		}

		/// <summary>
		/// Fades over 0.2 seconds, then cleans up in the completion callback.
		/// </summary>
		public void FadeOut ()
		{
			UIView.Animate (0.2,
				() =>
				{ 
					View.Alpha = 0.00001f;
				},
				() =>
				{ 
					
					RemoveAndClean();
				});
		}


		/// <summary>
		/// Needs ViewDidLoad to have run and the default image to exist, because both are disposed.
		/// The children go first, then the views and images, then this controller.
		/// </summary>
		public void RemoveAndClean()
		{	
			cleanedUp = true;

			for(var i = ChildViewControllers.Length - 1; i >= 0; i--)
			{
				// Children are removed from the end so the remaining indices stay valid.
				var child = ChildViewControllers[i];
				child.RemoveFromParentViewController();
				child.Dispose();
			}

			View.RemoveAllSubviewsRecurse();
			splashScreenImage.ClearImages();
			splashScreenImage.Dispose();
			defaultSplashScreen.Dispose ();
			View.Dispose();
			RemoveFromParentViewController();
			Dispose();


		}

		public SplashScreenNewViewController (bool autoTimeOut, Action continueWith, int waittime = 100, bool clickable = false) : this()
		{
			this.autoTimeOut = autoTimeOut;
			this.waittime = waittime;
			this.continueWith = continueWith;
			this.clickable = clickable;

			defaultSplashScreen = UIHelper.Image (Top.FileSchemeDefaultAssets + "Default-568h.png");
			
			
		}

		/// <summary>
		/// This path leaves waittime at 0, so the timer started after the image loads waits 0 +
		/// 1000.
		/// </summary>
		public SplashScreenNewViewController (bool autoTimeOut, string imageUrl, Action continueWith) : this()
		{
			this.autoTimeOut = autoTimeOut;
			this.imageUrl = imageUrl;
			this.continueWith = continueWith;

			defaultSplashScreen = UIHelper.Image (Top.FileSchemeDefaultAssets + "Default-568h.png");
			
			

		}

	
		public override void ViewDidLoad ()
		{
			base.ViewDidLoad ();

			splashScreenImage = new DWImageView (new CGRect (0, 0, 320, 568), defaultSplashScreen);
			
			AddTapRecognizerToView ();
			View.AddSubview (splashScreenImage);
		}

		public void StartTimeOut (int timeToWait)
		{
			// Returning false stops the timer after its first firing.
			timer = new PulseTimer (delegate {
				if (continueWith != null) {
					continueWith();
					continueWith = null;
				}
				return false; //stop barking
			}, (UInt64)timeToWait);
			timer.Start ();
		
		}

		public override void ViewDidAppear (bool animated)
		{
			base.ViewDidAppear (animated);
			if (autoTimeOut) { 
				// Example: waittime 0 gives StartTimeOut(100); waittime 250 gives 250.
				StartTimeOut (waittime == 0 ? DEFAULT_WAIT : waittime);
			} else if(imageUrl != null) {
				// The action runs as soon as the image is shown. The timer started next only finds
				// an action if ContinueWith was assigned again in the meantime.
				UIHelper.LoadImage(imageUrl, 320, 568).WithContinuation(s => { 
					splashScreenImage.BackgroundColor = UIColor.Clear;
					splashScreenImage.Image = s.Result;
					if (continueWith != null)
						continueWith();
					continueWith = null;
			                timer = new PulseTimer (delegate
				         {
					       if (continueWith != null) {
						     continueWith ();
						     continueWith = null;
                                                     return false;
					         }
						return false; //stop barking
			                 }, (UInt64)(waittime + 1000));
		                         timer.Start();
				});
			}
		}

		public override void ViewDidDisappear (bool animated)
		{
			base.ViewDidDisappear (animated);
			// Stops and detaches any movie player before disposing it, so its view does not stay
			// in the hierarchy.
			if(moviePlayer != null)
			{
				moviePlayer.Stop();
				moviePlayer.NowPlayingMovieViewController.View.RemoveFromSuperview();
				moviePlayer.NowPlayingMovieViewController.RemoveFromParentViewController();
				moviePlayer.ControlStyle = MediaPlayer.MPMovieControlStyle.None;
				moviePlayer.Dispose();
				moviePlayer = null; 
			}
			View.RemoveGestureRecognizers ();
		}

		void AddTapRecognizerToView ()
		{
			// A single tap plays the movie full screen, only when a movie player exists.
			var tapRecognizer = new UITapGestureRecognizer ();
			tapRecognizer.NumberOfTapsRequired = 1;

			tapRecognizer.AddTarget (() =>
			{

				if (moviePlayer != null) {
					moviePlayer.SetFullscreen (true, true);
					moviePlayer.Play ();
				}
			});

			View.AddGestureRecognizer (tapRecognizer);
		}

		void OnAnimationStarted (object s, CAAnimationStateEventArgs e)
		{
			
		}

		
		
		void OnAnimationStopped ()
		{
			didPlayAnimation = true;
		}

	}
}
