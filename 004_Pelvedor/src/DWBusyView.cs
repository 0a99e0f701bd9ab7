using System;
using UIKit;
using CoreGraphics;
using Foundation;
using Pelvedor;

namespace Pelvedor
{
	internal class DWBusyView : DWLinearLayout
	{
		UIActivityIndicatorView activityIndicator;
		DWLabel label;

		public DWBusyView() : base(Orientation.horizontal)
		{
			Layout = new DWLayoutParam(SizingType.MatchParent, SizingType.WrapContent);
			Setup();
		}

		/// <summary>
		/// A busy view over the frame, its indicator in the style given.
		/// </summary>
		public DWBusyView(CGRect frame, ActivityIndicatorViewStyle style) : this()
		{
			Frame = frame;
			activityIndicator.ActivityIndicatorViewStyle = style == ActivityIndicatorViewStyle.White ? UIActivityIndicatorViewStyle.White : style == ActivityIndicatorViewStyle.WhiteLarge ? UIActivityIndicatorViewStyle.WhiteLarge : UIActivityIndicatorViewStyle.Gray;
		}

		/// <summary>
		/// Puts the indicator in the middle of the view.
		/// </summary>
		internal void CenterActivityIndicator()
		{
			activityIndicator.Center = new CGPoint(Bounds.Width / 2, Bounds.Height / 2);
		}

		internal void StartLoading()
		{
			activityIndicator.StartAnimating();
			Start();
		}

		internal void StopLoading()
		{
			activityIndicator.StopAnimating();
			Stop();
		}

		/// <summary>
		/// The indicator starts with a width of 0 because it is hidden until a caption is set.
		/// </summary>
		void Setup()
		{
			//set the activity indicator (hidden by default - so initial width must be 0)
			activityIndicator = new UIActivityIndicatorView(new CGRect(0,0,0,30));
			Layout.SetWidth((int)activityIndicator.Frame.Width);
			//build label
			label = new DWLabel { Layout = new DWLayoutParam { NoHTML = true } };
			Layout.SetHeight(30.0f);

			label.VerticalAlignment = UIControlContentVerticalAlignment.Center;
			label.TextAlignment = UITextAlignment.Center;
			label.Font = UIFont.PreferredHeadline;
			//add label and indicator to the view
			AddSubview(activityIndicator);
			AddSubview(label);
		}

		public void SetTitle(string title)
		{
			label.Text = title;
		}

		public void SetTextColor(UIColor color)
		{
			label.TextColor = color;
		}

		[BackwardsCompatibility("7.0", "7.0")]
		internal void SetTintColor(UIColor tintColor)
		{
			activityIndicator.Color = tintColor;
		}

		/// <summary>
		/// The indicator is shown only while the caption is non-empty.
		/// </summary>
		public override void LayoutSubviews()
		{
			//animation
			activityIndicator.Hidden = (label.Text == "")?(true):(false);
			//width
			int width = (int)Bounds.Width;
			// The indicator is centred and then shifted 10 points left. For example, with a width
			// of 200 and an indicator 20 wide, XPosition is 200/2 − 10 − 10 = 80.
			var indicatorFrame = activityIndicator.Frame;
			indicatorFrame.X = (width==0)?(0):((int)(width/2.0f - activityIndicator.Frame.Width/2.0f) - 10);
			activityIndicator.Frame = indicatorFrame;
			//thinkness
			int thinknessOfIndicator = (activityIndicator.Hidden)?(0):((int)activityIndicator.Frame.Width + 5);
			label.Layout.WidthWithMarginPadding = (width==0)?(0):(width - thinknessOfIndicator - 20);//20 - padding right
			base.LayoutSubviews();
		}

		/// <summary>
		/// Shows the busy view with the text of the key while the work runs, on this thread or in
		/// the background, and hides it after.
		/// </summary>
		internal void Start(string titleKey, Action work, bool inBackground)
		{
			SetTitle(Services.IOS.LocalizedStrings.Instance.GetString(titleKey));
			Hidden = false;
			if (!inBackground)
			{
				work();
				Hidden = true;
				return;
			}
			System.Threading.Tasks.Task.Run(() =>
			{
				work();
				BeginInvokeOnMainThread(() => Hidden = true);
			});
		}

		/// <summary>
		/// Shows the busy view until Stop.
		/// </summary>
		internal void Start()
		{
			Hidden = false;
		}

		/// <summary>
		/// Hides the busy view.
		/// </summary>
		internal void Stop()
		{
			Hidden = true;
		}
}
}
