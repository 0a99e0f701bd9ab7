/*
 * Hosts one RadioStation control as a swipeable widget. ViewDidStart builds the station,
 * ViewDidAppear starts its stream, and CleanUp disposes it. Tapping play opens a music player for
 * the station's model through the parent MainMenuController. The layout comes from the theme's
 * scaleableview objects, with a coded fallback that puts the station near the bottom and moves its
 * icon and labels to the right.
 */
using System;
using System.Drawing;

using Foundation;
using UIKit;
using MediaPlayer;
using AVFoundation;
using Pelvedor.Controls;
using CoreGraphics;

namespace Pelvedor
{
	[Widget("Radio")]
	internal class RadioViewController : WidgetBase
	{
		/// <summary>
		/// Created in Setup; ViewDidAppear and CleanUp both use it, so Setup has to run first.
		/// </summary>
		Controls.RadioStation activeStation;
		UIScrollView scrlContent;

		public RadioViewController ()
		{
		}
		
		public RadioViewController (IntPtr ptr) : base (ptr) 
		{ 
		}

		protected override void ViewDidStart()
		{
			this.HasLeftRightSwiping = true;
			Setup ();
		}

		public override void ViewDidAppear (bool animated)
		{
			base.ViewDidAppear (animated);
			activeStation.StartStreamingSounds();
		}

		private void Setup ()
		{
			activeStation = new Controls.RadioStation( this.View.Frame );

			this.View.AddSubview( activeStation );

			// The handler casts ParentViewController to MainMenuController, so this widget must
			// sit inside one when play is tapped.
			activeStation.OnRadioPlay += (sender, e) => {
				Console.WriteLine("RADIOPLAY EVENT");
				var vc = MusicPlayerViewController.Create(Variabeles.CurrentStoryboard);
				vc.CmsItem = activeStation.model;
				((MainMenuController)(ParentViewController)).NavigateTo(vc);
			};

			// When the theme gives no layout objects, SetupView places the controls in code
			// instead.
			ApplyThemeLayout ("scaleableview", objects => {
				if (objects.Length == 0)
					SetupView();
				else 
				{
					foreach (var o in objects) o.ApplyToView(this.View);
				}
			});
		}

		private void SetupView ()
		{
			// Puts the station bar 90 points plus the status bar height above the bottom of the
			// view.
			nfloat yOffset = View.Frame.Height - 90 - UIApplication.SharedApplication.StatusBarFrame.Size.Height;
			activeStation.Frame = new CGRect( 0, yOffset, activeStation.Frame.Size.Width, activeStation.Frame.Size.Height );

			nfloat largeImageWidth = View.Frame.Width;
			nfloat iconWidth = activeStation.ImgIcon.Frame.Width;
			// Example: a 320 wide view and a 60 wide icon give 240, which leaves 20 points to the
			// right of the icon.
			nfloat offsetRight = (largeImageWidth - iconWidth - 20);

			activeStation.ImgIcon.Frame = new CGRect( offsetRight , 135, iconWidth, iconWidth );
			
			// Each label keeps its own X, moves by the icon offset plus 55, and gets a fixed width
			// of 75.
			nfloat titleOffset = activeStation.LblTitle.Frame.X + offsetRight + 55F;
			nfloat subOffset = activeStation.LblSubtitle.Frame.X + offsetRight + 55F;
			activeStation.LblTitle.Frame = new CGRect( titleOffset, activeStation.LblTitle.Frame.Y, 75, activeStation.LblTitle.Frame.Height );
			activeStation.LblSubtitle.Frame = new CGRect( subOffset, activeStation.LblSubtitle.Frame.Y, 75, activeStation.LblSubtitle.Frame.Height );
		}
		
		void WebViewHeightCalculated(float newHeight)
		{
			View.ClipsToBounds = true;
			
			// Scrolling is switched on only when the content is taller than the view; the content
			// height is then set to the new height.
			if(newHeight > View.Frame.Height)
			{
				scrlContent.UserInteractionEnabled = true;
				scrlContent.ScrollEnabled = true;
				scrlContent.ContentSize = new CGSize(scrlContent.ContentSize.Width, newHeight);
			}
		}

		internal override void CleanUp()
		{
			base.CleanUp();
			activeStation.Dispose();
		}
	}
}
