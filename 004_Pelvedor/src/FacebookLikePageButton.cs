/*
 * Builds a full-size web view screen for a given request, wrapped in a navigation controller whose
 * view is added directly to the key window and later removed by its bar buttons or after a load
 * error alert. Load events switch the status bar network activity indicator on and off. A small
 * hidden view type keeps another view and a callback passed to its constructor.
 */
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;
using UIKit;

namespace Pelvedor
{
	class FacebookLikePageButton : UIView
	{
		/// <summary>
		/// Shows the given request in a web view inside a navigation controller, added straight to the
		/// key window. OnReady is only invoked after a load error once the alert is dismissed,
		/// always with true.
		/// </summary>
		public static void DoFacebookWebLogin(NSUrlRequest request, Action<bool> OnReady)
		{
			var close = false;
			var vc = new UIViewController();
			var nav = new UINavigationController(vc);
			// The web view and background image are both sized to the application's art board, not
			// to the window.
			var op = new CGSize(ApplicationContext.ApplicationView.ArtBoardFrame.Width, ApplicationContext.ApplicationView.ArtBoardFrame.Height);
			var wv = new UIWebView { ScalesPageToFit = true, ContentMode = UIViewContentMode.ScaleAspectFit, AutosizesSubviews = false, AutoresizingMask = UIViewAutoresizing.FlexibleDimensions | UIViewAutoresizing.FlexibleWidth | UIViewAutoresizing.FlexibleTopMargin | UIViewAutoresizing.FlexibleBottomMargin, Bounds = new CGRect(new CGPoint(), op), ScrollView = { Bounces = false, ScrollIndicatorInsets = new UIEdgeInsets(-25, 0, 0, 0) } };
			// Both bar buttons stop loading and remove the navigation view; neither calls OnReady.
			vc.NavigationItem.LeftBarButtonItem = new UIBarButtonItem("Abbrechen", UIBarButtonItemStyle.Bordered, (s, e) =>
				{
					wv.StopLoading();
					nav.View.RemoveFromSuperview();
				});
			vc.NavigationItem.RightBarButtonItem = new UIBarButtonItem("Fertig", UIBarButtonItemStyle.Done, (s, e) =>
				{
					wv.StopLoading();
					nav.View.RemoveFromSuperview();
				});
			if (close)
			{
				vc.NavigationItem.LeftBarButtonItem.Title = "Schließen";
				vc.NavigationItem.RightBarButtonItem = null;
			}

			// The title is the application name looked up in the main bundle's strings, with the
			// name itself as fallback.
			vc.NavigationItem.Title = Foundation.NSBundle .MainBundle.LocalizedString(AM.Application.ApplicationRender.ApplicationName, AM.Application.ApplicationRender.ApplicationName);
			vc.NavigationItem.LeftBarButtonItem.SetTitleTextAttributes(new UITextAttributes { TextColor = UIColor.White, TextShadowColor = UIColor.Clear }, UIControlState.Normal);
			vc.NavigationItem.RightBarButtonItem.SetTitleTextAttributes(new UITextAttributes { TextColor = UIColor.White, TextShadowColor = UIColor.Clear }, UIControlState.Normal);
			var v = new UIImageView { Image = UIImage.FromFile("MainBack.png"), Frame = new CGRect(0, 0, op.Width, op.Height) };
			// The background image is added before the web view, so it sits behind it.
			vc.View.AddSubview(v);
			vc.View.AddSubview(wv);
			wv.LoadRequest(request);
			// The navigation view goes straight into the key window instead of being presented, so
			// removing it from its superview is how the screen is closed.
			UIApplication.SharedApplication.KeyWindow.AddSubview(nav.View);

			// The load handlers are attached after LoadRequest; each returns early when the sender
			// is null.
			wv.LoadStarted += (sender, e) =>
				{
					if (sender == null)
					{
						return;
					}
					var network = UIApplication.SharedApplication;
					network.NetworkActivityIndicatorVisible = true;
				};
			wv.LoadFinished += (sender, e) =>
				{
					if (sender == null)
					{
						return;
					}
					var network = UIApplication.SharedApplication;
					network.NetworkActivityIndicatorVisible = false;
				};
			// A load error clears the activity indicator and shows an alert; closing the screen
			// and calling OnReady wait until the alert button is tapped.
			wv.LoadError += (sender, e) =>
				{
					if (sender == null)
					{
						return;
					}
					var network = UIApplication.SharedApplication;
					network.NetworkActivityIndicatorVisible = false;
					var alert = new UIAlertView("No internet connection", "Please reconnect before", null, "OK", null);
					alert.Clicked += (s, ez) =>
						{
							nav.View.RemoveFromSuperview();
							if (OnReady != null)
							{
								OnReady(true);
							}
						};
					alert.Show();
				};
		}
	}

	/// <summary>
	/// Starts hidden and resizes with its superview in every direction; it keeps the given view and
	/// callback in fields.
	/// </summary>
	internal class TransparantClickView : UIView
	{
		internal Action onHitTest;
		UIView other;
		public TransparantClickView(UIView other, Action onHitTest)
		{
			this.AutoresizingMask = UIViewAutoresizing.FlexibleBottomMargin | UIViewAutoresizing.FlexibleDimensions | UIViewAutoresizing.FlexibleHeight | UIViewAutoresizing.FlexibleLeftMargin | UIViewAutoresizing.FlexibleRightMargin | UIViewAutoresizing.FlexibleTopMargin | UIViewAutoresizing.FlexibleWidth;
			this.Hidden = true;
			this.other = other;
			this.onHitTest = onHitTest;
		}
	}
}
