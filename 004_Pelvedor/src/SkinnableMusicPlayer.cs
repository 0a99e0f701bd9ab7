/*
 * Builds a music player's controls on a given view and exposes them through the
 * IMusicPlayerControlCollection properties. SetupControls lays out most views at fixed frames and
 * asks Assign for each button image. Assign loads the image from the package, and its callback
 * sets the image and often the final frame, so a button can move after setup returns. Share
 * buttons, indicators and time buttons are created lazily on first access. ShowMusicControls
 * attaches PlayerView to the key window and reveals the main buttons, which SetupControls leaves
 * hidden.
 */
using System;

using CoreGraphics;
using Foundation;
using UIKit;
using MediaPlayer;

namespace Pelvedor
{
	[PelvedorID("65910f18-a587-4a1c-9121-a81e5cf26262")]
	[Preserve(AllMembers = true)]
	class SkinnableMusicPlayer : IMusicPlayerControlCollection
	{
		/// <summary>
		/// This is the play/pause frame size. On a 320-point-wide view it is centred at X = (320 -
		/// 278) / 2 = 21.
		/// </summary>
		const float BUTTONWIDTH = 278f;
		const float BUTTONHEIGHT = 46f;
		
		/*
		* Only for storing references
		*/
		DWImageView imgPlayerBackgroundImage;
		DWImageView imgCdCase;
		/// <summary>
		/// Set by UpdatePlayPauseButton so SetInitialPlayImage stops applying the default play
		/// image once a state-specific image has been requested.
		/// </summary>
		bool playPauseImageRequested;

		/*
		 * Interface implementation
		 */

		public UIButton btnPlayPause { get; set; }
		public UIButton btnNext { get; set; }
		public UIButton btnPrevious { get; set; }
		public UIButton btnShare { get; set; }
		public UIButton btnBuy { get; set; }
		public UIButton btnClose { get; set; }
		public UIButton btnLike { get; set; }
		public UIButton btnVolume { get; set; }
		public UIButton btnShow { get; set; }
		public UIButton btnShareViaTwitter { get; set; }
		public UIButton btnShareViaMail { get; set; }
		public UIButton btnShareViaFacebook { get; set; }
		public DWImageView imgAlbumArt { get; set; }
		public UILabel lblCurrentPlaybackTime { get; set; }
		public UILabel lblRemaintingTime { get; set; }
		public UILabel lblTrackTitle { get; set; }
		public ScrollableLabel lblScrollableTrackTitle { get; set; }
		public UILabel lblTrackSubTitle { get; set; }
		public UILabel lblTrackAdditionalTitle { get; set; }
		public UILabel lblTrackNumber { get; set; }
		public UILabel lblTracksCount { get; set; }
		public UILabel lblTrackCountSeparator { get; set; }
		public UILabel lblBuffering { get; set; }

		public UIView cntControls { get; set; }
		public UIView cntPlaybackInfo { get; set; }
		public UIView cntVolume { get; set; }
		public UISlider sldVolume { get; set; }
		public UISlider sldProgress { get; set; }
		public MPVolumeView ctlVolumeView { get; set; }
		public DWPickerView pkrShare { get; set; }
		public bool volumeViewIsVisible { get; set; }
		
		/*
		 * Public methods
		 */

		public void SetupControls (UIView parentView)
		{
			string location = Application.Configuration.Format;
			
			// The background is looked up among the package graphics for the configured format.
			// The CD case below is read by path from the bundle's document folder.
			ItemBounds temp = DWPackageManager.Instance.FindItem(FileTypes.GraphicsResource, Application.Configuration.MusicPlayerBackgroundImage, location );
			
			imgPlayerBackgroundImage = new DWImageView(Application.Configuration.MusicPlayerBackgroundImage, temp);

			imgPlayerBackgroundImage.Frame = parentView.Bounds;
			parentView.AddSubview(imgPlayerBackgroundImage);

			string packageResourcePath = String.Format("{0}{1}", Application.BundlePath, "document/");
			
			temp = new ItemBounds();
			temp.WebLocation = packageResourcePath + Application.Configuration.MusicPlayerCdCaseImage;
			imgCdCase = new DWImageView(Application.Configuration.MusicPlayerCdCaseImage, temp);
			imgCdCase.Frame = new CGRect(0, 0, 320, 349);
			parentView.AddSubview(imgCdCase);
			// With interaction off, touches on the case reach the views beneath it.
			imgCdCase.UserInteractionEnabled = false;

			nfloat screenHeight = parentView.Bounds.Height;

			CGRect rect = new CGRect();
			// The button row sits 30 points above the bottom: on a 480-point-tall view Y = 480 -
			// 46 - 30 = 404.
			rect.Y = screenHeight - BUTTONHEIGHT - 30;
			rect.Width = BUTTONWIDTH;
			rect.X = (parentView.Bounds.Width - rect.Width) / 2;
			rect.Height = BUTTONHEIGHT;

			btnPlayPause = UIButton.FromType(UIButtonType.Custom);
			btnPlayPause.Frame = rect;
			parentView.AddSubview(btnPlayPause);
			// This also requests the default play image, which is applied only if no play or pause
			// image has been requested when it arrives.
			CenterButtonAndImageWithSpacing(btnPlayPause);
			btnPlayPause.Hidden = true;


			rect.X += rect.Width + 29;
			btnNext = UIButton.FromType(UIButtonType.Custom);
			btnNext.Frame = rect;
			parentView.AddSubview(btnNext);
			// CGRect is a struct, so nextRect keeps this position for the callback after rect
			// changes below. The callback moves the button 7 points down and sizes it to the
			// image.
			CGRect nextRect = rect;
			Assign("next.png", (result) => {
				UIImage img = result.SetSize(69, 45);
				btnNext.SetImage(img, UIControlState.Normal);
				btnNext.SetTitle("", UIControlState.Normal);
				btnNext.SetTitle("", UIControlState.Selected);
				btnNext.SetTitle("", UIControlState.Highlighted);
				
				btnNext.Frame = new CGRect(nextRect.X, nextRect.Y + 7, img.Size.Width, img.Size.Height);
			});
			btnNext.Hidden = true;

			// Places the previous button 72 points left of the centred X: on a 320-wide view, 21 -
			// 72 = -51. Its callback reads rect when it runs, and rect is not changed after this
			// line.
			rect.X = (parentView.Bounds.Width - rect.Width) / 2 - 72;
			btnPrevious = UIButton.FromType(UIButtonType.Custom);
			btnPrevious.Frame = rect;
			parentView.AddSubview(btnPrevious);
			Assign("prev.png", (result)=> {
				UIImage img = result.SetSize(69,45);
				btnPrevious.SetImage(img, UIControlState.Normal);
				btnPrevious.SetTitle("", UIControlState.Normal);
				btnPrevious.SetTitle("", UIControlState.Selected);
				btnPrevious.SetTitle("", UIControlState.Highlighted);
				
				btnPrevious.Frame = new CGRect(rect.X, rect.Y + 7, img.Size.Width, img.Size.Height);
			});
			btnPrevious.Hidden = true;

			btnVolume = UIButton.FromType(UIButtonType.Custom);
			parentView.AddSubview(btnVolume);
			Assign("volume.png", (result) => {
				UIImage img = result.SetSize(68, 45);
				btnVolume.SetImage(img, UIControlState.Normal);
				btnVolume.SetTitle("", UIControlState.Normal);
				btnVolume.SetTitle("", UIControlState.Selected);
				btnVolume.SetTitle("", UIControlState.Highlighted);
				
				// The frame follows the loaded image: with a 45-point image on a 480-point view, Y
				// = 480 - 45 - 6 = 429.
				btnVolume.Frame = new CGRect(144, screenHeight - img.Size.Height - 6, img.Size.Width, img.Size.Height);
			});

			btnShare = UIButton.FromType(UIButtonType.Custom);
			parentView.AddSubview(btnShare);
			Assign("share.png", (result)=> {
				UIImage img = result.SetSize(68,45);
				btnShare.SetImage(img, UIControlState.Normal);
				btnShare.SetTitle("", UIControlState.Normal);
				btnShare.SetTitle("", UIControlState.Selected);
				btnShare.SetTitle("", UIControlState.Highlighted);
				
				btnShare.Frame = new CGRect(72, screenHeight - img.Size.Height - 6, img.Size.Width, img.Size.Height);
			});
				
			btnBuy = UIButton.FromType(UIButtonType.Custom);
			Assign("btnbuy.png", (result)=> {
				UIImage img = result.SetSize(87,21);
				btnBuy.SetImage(img, UIControlState.Normal);
				btnBuy.SetTitle("", UIControlState.Normal);
				btnBuy.SetTitle("", UIControlState.Selected);
				btnBuy.SetTitle("", UIControlState.Highlighted);
				
				btnBuy.Frame = new CGRect(17, 34, img.Size.Width, img.Size.Height);
			});
			
			
			btnClose = UIButton.FromType(UIButtonType.Custom);
			btnClose.Frame = new CGRect(8, 2, 40, 40);
			btnClose.SetTitle("", UIControlState.Normal);
			btnClose.SetTitle("", UIControlState.Selected);
			btnClose.SetTitle("", UIControlState.Highlighted);
			parentView.AddSubview(btnClose);
			Assign("close.png", (result)=>{
				btnClose.SetBackgroundImage(result.SetSize(32,32), UIControlState.Normal);
			});
			
			btnLike = UIButton.FromType(UIButtonType.Custom);
			btnLike.Frame = new CGRect(parentView.Bounds.Width - 80, 34, 40, 40);
			parentView.AddSubview(btnLike);
			Assign("btnlike-outline.png", (result) => {
				btnLike.SetImage(result.SetSize(45,43), UIControlState.Normal);
				btnLike.SetTitle("", UIControlState.Normal);
				btnLike.SetTitle("", UIControlState.Selected);
				btnLike.SetTitle("", UIControlState.Highlighted);
			});

			btnShow = UIButton.FromType(UIButtonType.Custom);
			// btnShow takes btnClose's frame and is added after it, so it lies above the close
			// button and gets touches there first.
			btnShow.Frame = btnClose.Frame;
			parentView.AddSubview(btnShow);


			imgAlbumArt = new DWImageView();
			imgAlbumArt.Frame = new CGRect(37, 71, 240, 236);
			parentView.AddSubview(imgAlbumArt);

			lblCurrentPlaybackTime = new UILabel();
			lblCurrentPlaybackTime.BackgroundColor = UIColor.Clear;
			lblCurrentPlaybackTime.Frame = new CGRect(19, 265 - 10, 277, 26);			
			lblCurrentPlaybackTime.TextColor = UIColor.White;
			parentView.AddSubview(lblCurrentPlaybackTime);
			lblCurrentPlaybackTime.Font = Fonts.CreateGothamFontLight(19);

			lblScrollableTrackTitle = new ScrollableLabel();
			lblScrollableTrackTitle.BackgroundColor = UIColor.Clear;
			lblScrollableTrackTitle.Frame = new CGRect(19, 285 - 10, 277, 26);
			lblScrollableTrackTitle.textColor = UIColor.White;
			parentView.AddSubview(lblScrollableTrackTitle);
			lblScrollableTrackTitle.UpdateFromWidget();
			lblScrollableTrackTitle.Hidden = true;
			
			CGRect lblRect;
			
			// Y values are written as a base minus 10, here 291 - 10 = 281.
			lblRect = new CGRect(19, 291 - 10, 277, 26);
			lblRemaintingTime = new UILabel();
			lblRemaintingTime.BackgroundColor = UIColor.Clear;
			lblRemaintingTime.Frame = lblRect;
			parentView.AddSubview(lblRemaintingTime);
			lblRemaintingTime.Font = Fonts.CreateGothamFontBook(14);
			lblRemaintingTime.TextColor = UIColor.FromRGBA(197, 222, 221, 255);

			float startX = 19;

			lblRect = new CGRect(startX, 316, 174, 13);
			lblTrackSubTitle = new UILabel();
			lblTrackSubTitle.BackgroundColor = UIColor.Clear;
			lblTrackSubTitle.Frame = lblRect;
			parentView.AddSubview(lblTrackSubTitle);
			lblTrackSubTitle.Font = Fonts.CreateGothamFontBook(11);
			lblTrackSubTitle.TextColor = UIColor.FromRGBA(197, 222, 221, 255);
			lblTrackSubTitle.TextAlignment = UITextAlignment.Right;

			lblTrackAdditionalTitle = new UILabel();
			lblTrackAdditionalTitle.BackgroundColor = UIColor.Clear;
			// Shares the subtitle's frame but is centred rather than right-aligned. It is attached
			// below, inside cntPlaybackInfo.
			lblTrackAdditionalTitle.Frame = lblRect;
			lblTrackAdditionalTitle.Font = Fonts.CreateGothamFontBook(11);
			lblTrackAdditionalTitle.TextColor = UIColor.White;
			lblTrackAdditionalTitle.TextAlignment = UITextAlignment.Center;


			int progressWidth = 122;
			
			lblTrackTitle = new UILabel();
			lblTrackTitle.BackgroundColor = UIColor.Clear;
			lblTrackTitle.Frame = new CGRect(startX + 230, 316, 44, 13);
			lblTrackTitle.Font = Fonts.CreateGothamFontBook(11);
			lblTrackTitle.TextColor = UIColor.FromRGBA(197, 222, 221, 255);

			cntVolume = new UIView();
			parentView.AddSubview(cntVolume);

			Assign("slider-volume-min.png", (result) => {
				UIImage img = result.SetSize(11,12);				
				var minButton = new UIButton(new CGRect(70, 317, img.Size.Width, img.Size.Height));
				minButton.SetImage(img, UIControlState.Normal);
				cntVolume.AddSubview(minButton);
			});
			Assign("slider-volume-max.png", (result) => {
				UIImage img = result.SetSize(16,12);
				var maxButton = new UIButton(new CGRect(241, 317, img.Size.Width, img.Size.Height));
				maxButton.SetImage(img, UIControlState.Normal);
				cntVolume.AddSubview(maxButton);
			});

			sldVolume = new UISlider();
			sldVolume.Frame = new CGRect(87, 317, 147, 23);
	
			// An empty image as the thumb leaves the volume slider with no visible thumb.
			sldVolume.SetThumbImage(new UIImage(), UIControlState.Normal);

			sldVolume.MaxValue = 1.0f;
			sldVolume.MinValue = 0.00f;
			cntVolume.AddSubview(sldVolume);

			ctlVolumeView = new MPVolumeView();
			ctlVolumeView.BackgroundColor = UIColor.Clear;
			ctlVolumeView.ShowsRouteButton = false;
			// With both its slider and route button turned off, the volume view draws neither, and
			// it is hidden as well.
			ctlVolumeView.ShowsVolumeSlider = false;
			ctlVolumeView.Frame = new CGRect(0, 321 - 18, 320, 54);
			cntVolume.AddSubview(ctlVolumeView);
			ctlVolumeView.Hidden = true;

			// The whole volume group stays hidden until StartAutoHideAnimation shows it.
			cntVolume.Hidden = true;

			cntPlaybackInfo = new UIView();
			cntPlaybackInfo.Frame = new CGRect(0, 0, parentView.Frame.Width, parentView.Frame.Height);
			parentView.AddSubview(cntPlaybackInfo);

			cntPlaybackInfo.Hidden = true;

			// Added after cntPlaybackInfo with the same full-size frame, so it lies above that
			// container.
			cntControls = new UIView();
			cntControls.Frame = new CGRect(0, 0, parentView.Frame.Width, parentView.Frame.Height);
			parentView.AddSubview(cntControls);

			// AddSubview moves a view out of its current superview. The subtitle, remaining-time,
			// playback-time and scrolling-title labels therefore leave parentView and are shown
			// and hidden with cntPlaybackInfo.
			cntPlaybackInfo.AddSubviews(lblTrackSubTitle, lblRemaintingTime, lblCurrentPlaybackTime, lblScrollableTrackTitle);
			cntPlaybackInfo.AddSubview(lblTrackAdditionalTitle);
			cntPlaybackInfo.AddSubview(lblTrackTitle);

			sldProgress = new UISlider();
			sldProgress.Frame = new CGRect(97, 327, progressWidth, 30);
			
			cntPlaybackInfo.AddSubview(sldProgress);
			
			Assign("sprogresstrack.png", (result)=>{
				sldProgress.SetMaxTrackImage(result, UIControlState.Normal);
			});
			Assign("sprogresstrackhighlight.png", (result)=>{
				sldProgress.SetMinTrackImage(result, UIControlState.Normal);
				sldProgress.SetThumbImage(result, UIControlState.Normal);
			});
			
			// The chained assignment hides the subtitle, additional title, track title and
			// progress slider together whenever sprogresstrack.png is absent from the bundle's
			// document folder.
			lblTrackSubTitle.Hidden = lblTrackAdditionalTitle.Hidden = lblTrackTitle.Hidden = sldProgress.Hidden = !DWPackageManager.Instance.DoesResourceExist(String.Format("{0}{1}", Application.BundlePath, "document/sprogresstrack.png"));

			lblBuffering = new UILabel();
			// The buffering overlay covers all but the bottom 110 points of the view and starts
			// hidden.
			lblBuffering.Frame = new CGRect(0, 0, 320, parentView.Frame.Height - 110);
			lblBuffering.BackgroundColor = UIColor.Black;
			lblBuffering.Alpha = 0.65f;
			lblBuffering.TextColor = UIColor.White;
			lblBuffering.Font = Fonts.getLatoLightOfSize(18);
			lblBuffering.MinimumFontSize = 4;
			lblBuffering.AdjustsFontSizeToFitWidth = true;
			lblBuffering.TextAlignment = UITextAlignment.Center;
			cntPlaybackInfo.AddSubview(lblBuffering);
			lblBuffering.Hidden = true;
		}

		/// <summary>
		/// Every state gets a clear title colour and the title is shifted 5 points right by its
		/// insets. The button is stored back in btnPlayPause, and the default play image is
		/// requested.
		/// </summary>
		void CenterButtonAndImageWithSpacing(UIButton button)
		{
			button.TitleLabel.Font = Fonts.CreateGothamRoundedBook();
			
			float innerSpacing = 5.0f; // spacing between the image and the text
			UIEdgeInsets titleInsets = new UIEdgeInsets(0, innerSpacing, 0, -innerSpacing);
			button.TitleEdgeInsets = titleInsets;

			button.SetTitleColor(UIColor.Clear, UIControlState.Normal);
			button.SetTitleColor(UIColor.Clear, UIControlState.Highlighted);
			button.SetTitleColor(UIColor.Clear, UIControlState.Selected);
			button.SetTitleColor(UIColor.Clear, UIControlState.Disabled);

			btnPlayPause = button;

			Assign("btnplay.png", SetInitialPlayImage);
		}

		public void UpdatePlayPauseButton(bool isPlaying)
		{
			// The default image requested inside this call is ignored once the flag below is set,
			// leaving only the state image chosen next. All three transport buttons are re-enabled
			// on every update.
			CenterButtonAndImageWithSpacing(btnPlayPause);
			playPauseImageRequested = true;
			if(isPlaying == true)
				Assign("btnpaus.png", SetPauseImage);
			else
				Assign("btnplay.png", SetPlayImage);
			
			btnNext.Enabled = true;
			btnPrevious.Enabled = true;
			btnPlayPause.Enabled = true;
		}

		public void UpdateVolumeButton(bool isVisible)
		{
			if(isVisible == true)
				Assign("volume-red.png", SetVolumeActiveImage);
			else
				Assign("volume.png", SetVolumeImage);
		}

		void Assign(string image, Action<UIImage> completed)
		{
			// When the package gives no image, completed is never called and the control keeps
			// what it had.
			DWPackageManager.Instance.FindItemAsync(FileTypes.GraphicsResource, image, Application.Configuration.Format, (UIImage result, ICacheRequest<string> request) => {
				if(result == null) return;
				UIImage img = result;

				CGRect r = new CGRect(CGPoint.Empty, img.Size);
				// Redraws into a new context at scale 0, meaning the main screen's scale, so the
				// callback gets a rendered copy at device scale.
				UIGraphics.BeginImageContextWithOptions(r.Size, false, 0);
				img.Draw(r);
				img = UIGraphics.GetImageFromCurrentImageContext();
				UIGraphics.EndImageContext();

				if (completed != null)
				{
					completed(img);
				}
			});
		}

		private void SetInitialPlayImage(UIImage result)
		{
			UIApplication.SharedApplication.InvokeOnMainThread(() => {
				if (playPauseImageRequested) return;
				btnPlayPause.SetImage(result.SetSize(49,45), UIControlState.Normal);
				btnPlayPause.SetTitle("", UIControlState.Normal);
				btnPlayPause.SetTitle("", UIControlState.Selected);
				btnPlayPause.SetTitle("", UIControlState.Highlighted);

				CGRect iFrame = btnPlayPause.ImageView.Frame;
				CGRect tFrame = btnPlayPause.TitleLabel.Frame;
				CGRect frame = btnPlayPause.Frame;

				// The title and image share one X, centring their combined width. With frame X 21,
				// width 278, a 49-wide image and an empty title, both get 21 + (278 - 49) / 2 =
				// 135.5. Each is centred vertically on its own height.
				tFrame.X = frame.X + ((frame.Width - (tFrame.Width + iFrame.Width)) / 2);
				tFrame.Y = frame.Y + ((frame.Height - tFrame.Height) / 2);
				btnPlayPause.TitleLabel.Frame = tFrame;
				
				iFrame.X = frame.X + ((frame.Width - (tFrame.Width + iFrame.Width)) / 2);
				iFrame.Y = frame.Y + ((frame.Height - iFrame.Height) / 2);
				btnPlayPause.ImageView.Frame = iFrame;
			});
		}

		private void SetPauseImage(UIImage result)
		{
			// Same centring as the play image, with the pause image sized 40 by 42.
			UIApplication.SharedApplication.InvokeOnMainThread(() => {
				btnPlayPause.SetImage(result.SetSize(40,42), UIControlState.Normal);
				btnPlayPause.SetTitle("", UIControlState.Normal);
				btnPlayPause.SetTitle("", UIControlState.Selected);
				btnPlayPause.SetTitle("", UIControlState.Highlighted);

				CGRect iFrame = btnPlayPause.ImageView.Frame;
				CGRect tFrame = btnPlayPause.TitleLabel.Frame;
				CGRect frame = btnPlayPause.Frame;

				tFrame.X = frame.X + ((frame.Width - (tFrame.Width + iFrame.Width)) / 2);
				tFrame.Y = frame.Y + ((frame.Height - tFrame.Height) / 2);
				btnPlayPause.TitleLabel.Frame = tFrame;

				iFrame.X = frame.X + ((frame.Width - (tFrame.Width + iFrame.Width)) / 2);
				iFrame.Y = frame.Y + ((frame.Height - iFrame.Height) / 2);
				btnPlayPause.ImageView.Frame = iFrame;
			});
		}

		private void SetPlayImage(UIImage result)
		{
			UIApplication.SharedApplication.InvokeOnMainThread(() => {
				btnPlayPause.SetImage(result.SetSize(49,45), UIControlState.Normal);
				btnPlayPause.SetTitle("", UIControlState.Normal);
				btnPlayPause.SetTitle("", UIControlState.Selected);
				btnPlayPause.SetTitle("", UIControlState.Highlighted);

				CGRect iFrame = btnPlayPause.ImageView.Frame;
				CGRect tFrame = btnPlayPause.TitleLabel.Frame;
				CGRect frame = btnPlayPause.Frame;

				tFrame.X = frame.X + ((frame.Width - (tFrame.Width + iFrame.Width)) / 2);
				tFrame.Y = frame.Y + ((frame.Height - tFrame.Height) / 2);
				btnPlayPause.TitleLabel.Frame = tFrame;

				iFrame.X = frame.X + ((frame.Width - (tFrame.Width + iFrame.Width)) / 2);
				iFrame.Y = frame.Y + ((frame.Height - iFrame.Height) / 2);
				btnPlayPause.ImageView.Frame = iFrame;
			});
		}

		private void SetVolumeActiveImage(UIImage result)
		{
			// Runs on the main thread because the image may arrive on another thread. The active
			// and normal volume images both use 68 by 45.
			UIApplication.SharedApplication.InvokeOnMainThread(() => {
				btnVolume.SetImage(result.SetSize(68,45), UIControlState.Normal);
				btnVolume.SetTitle("", UIControlState.Normal);
				btnVolume.SetTitle("", UIControlState.Selected);
				btnVolume.SetTitle("", UIControlState.Highlighted);
			});
		}

		private void SetVolumeImage(UIImage result)
		{
			UIApplication.SharedApplication.InvokeOnMainThread(() => {
				btnVolume.SetImage(result.SetSize(68,45), UIControlState.Normal);
				btnVolume.SetTitle("", UIControlState.Normal);
				btnVolume.SetTitle("", UIControlState.Selected);
				btnVolume.SetTitle("", UIControlState.Highlighted);
			});
		}

		/*
		 * The shared player's controls
		 */

		/// <summary>
		/// The view the controls are laid out on.
		/// </summary>
		internal UIView PlayerView { get; set; }

		DimButtonView dimButton;
		UIButton btnTimeElapsed;
		UIButton btnTimeRemaining;
		UIView cntShare;
		UIView viewShareIndicator;
		UIView viewShareSocialNetworksIndicator;
		UILabel lblShare;
		System.Collections.Generic.List<UIView> autoHideControls;

		/// <summary>
		/// With a null parent the view is returned unattached. The lazy properties cache it, so it
		/// stays unattached on later reads.
		/// </summary>
		static T Added<T>(UIView parent, T view) where T : UIView
		{
			if (parent != null)
				parent.AddSubview(view);
			return view;
		}

		public DimButtonView DimButton { get { return dimButton ?? (dimButton = new DimButtonView()); } }
		public DWImageView AlbumArtworkView { get { return imgAlbumArt; } }
		public UILabel BandNameLabel { get { return lblTrackSubTitle; } }
		public UILabel TrackNameLabel { get { return lblTrackTitle; } }
		public UILabel AlbumNameLabel { get { return lblTrackAdditionalTitle; } }
		public UILabel MinutesPlayedLabel { get { return lblCurrentPlaybackTime; } }
		public UISlider ProgressSlider { get { return sldProgress; } }
		public UISlider SldVolume { get { return sldVolume; } }
		/// <summary>
		/// Created on first read inside cntPlaybackInfo, which exists only after SetupControls.
		/// </summary>
		public UIButton TimeElapsedLabel { get { return btnTimeElapsed ?? (btnTimeElapsed = Added(cntPlaybackInfo, UIButton.FromType(UIButtonType.Custom))); } }
		public UIButton TimeRemainingLabel { get { return btnTimeRemaining ?? (btnTimeRemaining = Added(cntPlaybackInfo, UIButton.FromType(UIButtonType.Custom))); } }
		public UIButton StartAndStopMusic { get { return btnPlayPause; } }
		public UIButton NextSong { get { return btnNext; } }
		public UIButton PreviousSong { get { return btnPrevious; } }
		public UIButton BuyButton { get { return btnBuy; } }
		public UIButton LikeButton { get { return btnLike; } }
		public UIButton ShareButton { get { return btnShare; } }
		/// <summary>
		/// Each share button starts hidden, titled and 30 by 30 inside the share container.
		/// </summary>
		public UIButton TwitterButton { get { return btnShareViaTwitter ?? (btnShareViaTwitter = Added(ShareControlCollectionView, HiddenButton("Twitter"))); } }
		public UIButton FacebookButton { get { return btnShareViaFacebook ?? (btnShareViaFacebook = Added(ShareControlCollectionView, HiddenButton("Facebook"))); } }
		public UIButton MailButton { get { return btnShareViaMail ?? (btnShareViaMail = Added(ShareControlCollectionView, HiddenButton("Mail"))); } }
		public UIButton BtnVolume { get { return btnVolume; } }
		public UIButton BtnClose { get { return btnClose; } }
		public UIView MusicControlCollectionView { get { return cntControls; } }
		/// <summary>
		/// The container is attached to PlayerView on first read. If PlayerView is still null then,
		/// the cached container never gets attached.
		/// </summary>
		public UIView ShareControlCollectionView { get { return cntShare ?? (cntShare = Added(PlayerView, new UIView())); } }
		public UIView ShareIndicator { get { return viewShareIndicator ?? (viewShareIndicator = Added(ShareControlCollectionView, new UIView())); } }
		public UIView ShareSocialNetworksIndicator { get { return viewShareSocialNetworksIndicator ?? (viewShareSocialNetworksIndicator = Added(ShareControlCollectionView, new UIView())); } }
		public UIView ShareLabel { get { return lblShare ?? (lblShare = Added(ShareControlCollectionView, new UILabel { Text = "Share" })); } }

		static UIButton HiddenButton(string title)
		{
			var button = UIButton.FromType(UIButtonType.Custom);
			button.SetTitle(title, UIControlState.Normal);
			button.Frame = new CGRect(0, 0, 30, 30);
			button.Hidden = true;
			return button;
		}

		public System.Collections.Generic.List<UIView> AutoHideControls
		{
			get
			{
				// Built once from the fields' values at first read; later reassigning these fields
				// does not change the list.
				return autoHideControls ?? (autoHideControls = new System.Collections.Generic.List<UIView> {
					btnPlayPause, btnNext, btnPrevious, btnShare, btnVolume, sldVolume, cntPlaybackInfo
				});
			}
		}

		public void StartAutoHideAnimation(PulseTimer timer, double duration)
		{
			// Each listed control becomes visible and fully opaque. The volume slider and button
			// are in the list, so their container cntVolume is shown too. The timer starts only
			// after every control is reset.
			foreach (var control in AutoHideControls)
			{
				if (control == sldVolume || control == btnVolume)
					cntVolume.Hidden = false;
				control.Hidden = false;
				control.Alpha = 1;
			}
			timer.Start();
		}

		/// <summary>
		/// Puts the player's view over the key window, at the height of the screen.
		/// </summary>
		public void ShowMusicControls(nfloat screenHeight)
		{
			var window = UIApplication.SharedApplication.KeyWindow;
			// Uses the key window's width when there is one, otherwise the view's current width,
			// with the given height.
			PlayerView.Frame = new CGRect(0, 0, window != null ? window.Bounds.Width : PlayerView.Frame.Width, screenHeight);
			PlayerView.Hidden = false;
			// Added only when not already a child of the window, so repeated calls don't re-add
			// it.
			if (window != null && PlayerView.Superview != window)
				window.AddSubview(PlayerView);
			btnPlayPause.Hidden = btnNext.Hidden = btnPrevious.Hidden = false;
			cntPlaybackInfo.Hidden = false;
		}

		public void HidePlayerInfo()
		{
			// Hides and detaches the view. ReleaseMusicControls only detaches it, leaving Hidden
			// unchanged.
			PlayerView.Hidden = true;
			PlayerView.RemoveFromSuperview();
		}

		public void ReleaseMusicControls()
		{
			PlayerView.RemoveFromSuperview();
		}
	}
}
