/*
 * Shows one status message at a time in a single shared bar, with an optional activity indicator
 * and progress bar. Setting Message from any thread moves to the main thread. With no timer task
 * running, the text slides in at once; otherwise it joins messageQueue and a background task holds
 * it back until it reaches the front. hideAsap is shared between the main thread and these tasks:
 * Hide sets it, which drops waiting messages, and each newly shown message clears it.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using Foundation;
using UIKit;
using CoreGraphics;

using System.Runtime.CompilerServices;


[assembly: InternalsVisibleTo("Pelvedor.IOS")]
[assembly: InternalsVisibleTo("GaltaNor-Dev.IOS")]
[assembly: InternalsVisibleTo("GaltaNor.IOS")]
[assembly: InternalsVisibleTo("Pelvedor.iPad.IOS")]

namespace Pelvedor
{
	internal class DWStatusBar : DWFrameLayout
	{
		const int MIN_MESSAGE_TIME = 600;

		/// <summary>
		/// Backs Instance; it is made on first use and never replaced in this class.
		/// </summary>
		private static DWStatusBar CurrentInstance;

		public static DWStatusBar Instance {
			get { 
				if (CurrentInstance == null)
					CurrentInstance = new DWStatusBar ();
	
				return CurrentInstance;
			}
		}

		public static void HideBar (bool waitForMessage = true)
		{
			Instance.Hide (waitForMessage);
		}


		private List<string> messageQueue;

		UIView contentView;
		DWLabel label;
		UIActivityIndicatorView activity;
		DWProgressBar progressBar;

		private bool hideAsap;
		/// <summary>
		/// Milliseconds a shown message keeps its place at the front of messageQueue before the
		/// next queued message may start its own wait.
		/// </summary>
		public int MessageTimeOut = 2500;

		private PulseTimer timer;


		/// <summary>
		/// Once the new label has slid in, the previous label lines out, the new one becomes
		/// current and its text is added to messageQueue. A message from QueueLabel was removed
		/// just before, so it goes back in at the end.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		void AnimateNewLabel (string message)
		{	
			DWLabel newLabel = null;
			newLabel = new DWLabel {
				Text = message,
				Lines = 1,
				Alignment = UITextAlignment.Center,
				BackgroundColor = UIColor.Clear,
				Font = UIFontAppearance.AppearanceFor<DWLabel> ().Font,
				TextColor = UIFontAppearance.AppearanceFor<DWLabel> ().TextColor,
			};

			AddSubview (newLabel);

			newLabel.AnimateStatusBarIn (() => {	
				this.LineOut (label, activity);
				
				label = newLabel;
				
				messageQueue.Add (message);

				if(contentView != null)
					contentView.Hidden = false;


				hideAsap = false;

				// hideAsap is read once, when the task starts, so a later Hide does not shorten
				// this wait; it only stops queued messages.
				timer.RunInBackground("DWStatusBar.Message", ()=> {
					// hide after x sec if no new message was set
					if (!hideAsap) {
						timer.WaitFor(MessageTimeOut);
						messageQueue.Remove (message);
					} else {
						messageQueue.Remove (message);
						timer.StopTimer();
					}
				});


				newLabel.Lines = 1;


			});
		}


		[MethodImpl(MethodImplOptions.NoInlining)]
		void QueueLabel (string message)
		{
			// A text that is already shown or already waiting is not queued again.
			if (label != null && label.Text == message)
				return;
			
			if (messageQueue.Contains (message))
				return;
				
			DWLabel newLabel = null;
			newLabel = new DWLabel {
				Text = message,
				Alignment = UITextAlignment.Center,
				BackgroundColor = UIColor.Clear,
				Font = UIFontAppearance.AppearanceFor<DWLabel> ().Font,
				TextColor = UIFontAppearance.AppearanceFor<DWLabel> ().TextColor,
			};
			
			messageQueue.Add (message);

			AddSubview (newLabel);
			
			// Polls every 600 ms until this message is first in the queue or Hide is called, then tops up so the
			// message waits at least 1000 ms in total. Example: one poll of 600 leaves 400 more;
			// after two polls the argument is negative.
			timer.RunInBackground("DWStatusBarQueuedMessage", () => {
				var waitTime = 0;
				while (messageQueue.IndexOf (message) > 0 && !hideAsap) {
					waitTime += timer.WaitFor (600);
				}

				if (!hideAsap) {
					timer.WaitFor(1000 - waitTime);
				}

				messageQueue.Remove (message);


				// Labels are removed and animated on the main thread. A queued message whose wait
				// ended because of Hide is dropped here without being shown.
				SimpleCall.OnMainThread(() => {
					newLabel.RemoveFromSuperview ();
					if (!hideAsap)
						AnimateNewLabel (newLabel.Text);
				});

			});
		}
		
		public string Message {
			set {
				if (!NSThread.IsMain) {
					InvokeOnMainThread (() => {
						this.Message = value;
					});
					return;
				}

				if (timer.IsRunning)
					QueueLabel (value);
				else
					AnimateNewLabel (value);                
			}
		}

		public bool HasProgressBar {
			set {
				// The bar is made once. A blank message then goes through the normal path, which
				// gives the bar a label without visible text.
				if (value && progressBar == null) {
					progressBar = new DWProgressBar ();
					contentView.AddSubview (progressBar);

					Message = " ";
				} else if (!value && progressBar != null) {
					progressBar.RemoveFromSuperview ();
					contentView.PlaceAtCenter (label);
					progressBar = null;
				}
			}
		}

		public float Progress {
			set {
				if (progressBar != null) {
					progressBar.Progress = value;
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void LineOut (UILabel label, UIActivityIndicatorView activity)
		{
			if (label == null)
				return;
				
			// A copy with the same frame, text and alignment is added while the old label animates
			// out, and both are removed when that animation completes.
			var newLabel = new DWLabel {
				Frame = label.Frame,
				Text = label.Text,
				Alignment = label.TextAlignment,
				BackgroundColor = UIColor.Clear,
				Font = UIFontAppearance.AppearanceFor<DWLabel> ().Font,
				TextColor = UIFontAppearance.AppearanceFor<DWLabel> ().TextColor,
			};

			AddSubview (newLabel);

			var removeLabel = label;

			removeLabel.AnimateStatusBarOut (() => {
				removeLabel.RemoveFromSuperview ();
				newLabel.RemoveFromSuperview ();
			});
		}


		public bool HasActivityIndicator {
			set {
				if (value && activity == null) {
					activity = new UIActivityIndicatorView {
						ActivityIndicatorViewStyle = UIActivityIndicatorViewStyle.Gray
					};

					AddSubview (activity);
				}
				
				if (activity != null) {
					if (value) {
						activity.Hidden = false;
						activity.StartAnimating ();
					} else {
						activity.Hidden = true;
						activity.StopAnimating ();
					}
				}
				
				if (label != null) {
					if (value) {
						this.PlaceBeforeLeftOf (label, activity);
					} else {
						this.PlaceAtCenter (label);
					}
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Hide (bool waitForMessage = true)
		{
			if(!hideAsap)
				hideAsap = true;

			// The label lines out at once when no timer task runs or the caller does not wait;
			// otherwise only hideAsap is set.
			if (!timer.IsRunning || !waitForMessage) {
				LineOut (label, activity);
			}
		}
	}
}
