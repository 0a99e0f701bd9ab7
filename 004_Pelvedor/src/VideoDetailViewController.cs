/*
 * Shows one video from a list: its title, length, view count, like count, publish date, and a
 * thumbnail that plays the video when tapped. Setting ApplicationItem runs InitData, which reads
 * the list and starts with its first entry. UpdateData switches to another entry, and
 * IAMNextPrevious exposes the list and the current video. Each time the current video is set,
 * BuildView fills the labels, clears views added for the previous video and requests the thumbnail
 * URL. SetImages then loads the image into the container and grows the scroll content. A tap asks
 * the server for playback details and plays the chosen stream full screen.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CoreGraphics;

using Foundation;
using UIKit;
using MediaPlayer;
using Pelvedor.New;
using Newtonsoft.Json;
using System.Web;
namespace Pelvedor
{
	partial class VideoDetailViewController : WidgetBase, IAMNextPrevious, IAMUpdateable
	{
		/// <summary>
		/// Margin used for the name label and the image; for example, the name label is the view
		/// width minus 20 wide.
		/// </summary>
		const float padding = 10f;
        UIScrollView scrollView;
        UILabel lengthLabel;
		UILabel nameLabel;
        UIView containerView;
        UILabel viewsLabel;
        UILabel likesLabel;
        UILabel publishedDateLabel;
		DWImageView likeIcon;
		/// <summary>
		/// The video list, the index last asked for, and the video shown now.
		/// </summary>
		List<IVideo> data;
		int page;
		IVideo lastVideo;

        /// <summary>
        /// Sharing is on, and Share passes the current video to the share dialog.
        /// </summary>
        override internal bool IsSharingEnabled { get{return true;}}


        /// <summary>
        /// Setting the current video is what redraws the screen, through BuildView.
        /// </summary>
        protected virtual IVideo CurrentVideo {
            set { 
                lastVideo = value; 
                BuildView();
            }
        }

        /// <summary>
        /// Every new item reloads the list and page from it and shows its first video.
        /// </summary>
        public override ApplicationItem ApplicationItem {
            set { base.ApplicationItem = value; InitData(); }
        }

        #region IAMNextPrevious implementation

        public System.Collections.IList CurrentCollection
        {
            get { return data; }
        }

        public object CurrentItem
        {
            get { return lastVideo; }
        }
        #endregion

		#region IAMUpdateable implementation

		/// <summary>
		/// Goes through the ApplicationItem setter so InitData runs again for the new item.
		/// </summary>
		public void UpdateFromApplicationItem(ApplicationItem newItem)
		{
			ApplicationItem = newItem;
		}
		#endregion

        public VideoDetailViewController(): base () 
        {

        }                       
        public VideoDetailViewController(IntPtr ptr): base (ptr) 
        {

        }                       

        public override void ViewDidLoad()
        {
            base.ViewDidLoad ();
        }


        protected override void AMSetupControls()
        {
            // The scroll view fills the view; its content size is set later by SetContainerSize.
            scrollView = new UIScrollView(new CGRect(0,0, this.View.Frame.Width, this.View.Frame.Height));
            View.AddSubview (scrollView);
            scrollView.ScrollEnabled = true;
            ;

            // Lines is 0 with word wrapping, so a long title can wrap onto more lines.
            nameLabel = new UILabel(new CGRect(padding, padding, this.View.Frame.Width - (2 * padding), 34f));
            nameLabel.BackgroundColor = UIColor.Clear;
            nameLabel.Lines = 0;
            nameLabel.Font = Pelvedor.Theme.VideoDetailTitleFont;
            nameLabel.TextColor = Pelvedor.Theme.VideoDetailTitleColor;
            nameLabel.TextAlignment = UITextAlignment.Left;
            nameLabel.LineBreakMode = UILineBreakMode.WordWrap;
            scrollView.AddSubview(nameLabel);

            // Holds the icon, the detail labels and the thumbnail views; its frame is set by
            // SetContainerSize.
            containerView = new UIView ();
            containerView.BackgroundColor = UIColor.White;
            scrollView.AddSubview (containerView);

			likeIcon = new DWImageView();
			containerView.AddSubview (likeIcon);

            lengthLabel = new UILabel();
            lengthLabel.BackgroundColor = UIColor.Clear;
            lengthLabel.Lines = 0;   
            lengthLabel.Font = Pelvedor.Theme.VideoDetailSubHeadFont;
            lengthLabel.TextColor = Pelvedor.Theme.VideoDetailSubHeadTextColor;
            lengthLabel.TextAlignment = UITextAlignment.Right;
            lengthLabel.LineBreakMode = UILineBreakMode.WordWrap;
            containerView.AddSubview(lengthLabel);

            viewsLabel = new UILabel();
            viewsLabel.BackgroundColor = UIColor.Clear;
            viewsLabel.Lines = 0;   
            viewsLabel.Font = Pelvedor.Theme.VideoDetailSubHeadFont;
            viewsLabel.TextColor = Pelvedor.Theme.VideoDetailSubHeadTextColor;
            viewsLabel.TextAlignment = UITextAlignment.Left;
            viewsLabel.LineBreakMode = UILineBreakMode.WordWrap;
            containerView.AddSubview(viewsLabel);

			likesLabel = new UILabel();
			likesLabel.BackgroundColor = UIColor.Clear;
			likesLabel.Lines = 0;   
			likesLabel.Font = Pelvedor.Theme.VideoDetailSubHeadFont;
			likesLabel.TextColor = Pelvedor.Theme.VideoDetailSubHeadTextColor;
            likesLabel.TextAlignment = UITextAlignment.Left;     
            likesLabel.LineBreakMode = UILineBreakMode.WordWrap;
			containerView.AddSubview(likesLabel);

            publishedDateLabel = new UILabel();
            publishedDateLabel.BackgroundColor = UIColor.Clear;
            publishedDateLabel.Lines = 0;   
            publishedDateLabel.Font = Pelvedor.Theme.VideoDetailSubHeadFont;
            publishedDateLabel.TextColor = Pelvedor.Theme.VideoDetailSubHeadTextColor;
            publishedDateLabel.TextAlignment = UITextAlignment.Left;     
            publishedDateLabel.LineBreakMode = UILineBreakMode.WordWrap;
            containerView.AddSubview (publishedDateLabel);
        }

        public override void ViewWillDisappear (bool animated)
        {
            base.ViewWillDisappear (animated);

            // A view-tracking call is sent each time this screen goes away.
            new Pelvedor.New.CMSView (WidgetTrackingCallback.Instance).Track ();
        }


        public void UpdateData(int page)
        {
            var oldData = data;
            var olPage = this.page;
            this.page = page;
            IVideo vid;
            // An index outside the list throws here. For example, with 3 videos and page 5,
            // data[5] throws, the old page is restored and the screen is left unchanged; a null
            // list ends the same way.
            try{
                vid = data[page];
            }catch(Exception ex){
                this.data = oldData;
                this.page = olPage;
                return;
            }
            StartVideo(vid);
        }

		void StartVideo(IVideo vid){
			CurrentVideo = vid;
		}

        void InitData()
        {
            // This is an explicit cast, so a passed value of another type throws, while a missing
            // value gives null.
            data = (List<IVideo>)ApplicationItem.GetData(PassthroughWidget.PassedArgument);
            // The page falls back to 0 when no value is stored or the value is not an int.
            page = (ApplicationItem.GetData(PassthroughWidget.PageDataKey) as int?) ?? 0;
            if (page == null)
                page = 0;

            // With a null or empty list nothing is shown and the current video is left as it was.
            if (data == null || data.Count <= 0) {
                return;
            }
            StartVideo(data[0]);
        }

        void BuildView()
        {
            View.BackgroundColor = Pelvedor.Theme.BackgroundColor;

            this.nameLabel.Text = lastVideo.Name;

            var viewCount = lastVideo.ViewCount;
            // Counts of 0 and of 2 or more use the plural text and a count of 1 the singular, so 0
            // reads "0 Views", 1 "1 View" and 5 "5 Views".
            this.viewsLabel.Text = viewCount + " " + ( (viewCount == 0 || viewCount > 1) ? Widget.Instance.Translate("Views", "video_detail", "Kijken") : Widget.Instance.Translate("View", "video_detail", "Keer gekeken"));
            this.viewsLabel.SizeToFit();

            this.lengthLabel.Text = lastVideo.Length + " " + Widget.Instance.Translate("Min", "video_detail", "Minuten");
            this.lengthLabel.SizeToFit();

            // The like count is the number of voters on the video, with the same singular and
            // plural rule as the view count.
            this.likesLabel.Text = lastVideo.FlashVoters.Count + " " + ((lastVideo.FlashVoters.Count == 0 || lastVideo.FlashVoters.Count > 1) ? Widget.Instance.Translate("Likes", "video_detail", "Likes") : Widget.Instance.Translate("Like", "video_detail", "Like"));
			this.likesLabel.SizeToFit();

            // The date is written day-month-year, with two-digit day and month.
            this.publishedDateLabel.Text = Widget.Instance.Translate("Publish date", "video_detail", "Publiceerdatum: ") + lastVideo.PubDate.ToString("dd-MM-yyyy");
            this.publishedDateLabel.SizeToFit();

            var url = lastVideo.Image;

            // Cancels any image request still pending on the current video. It then removes the
            // views added by AddInContainer and resets the row width, so the new thumbnail starts
            // a fresh row.
            CleanUp();
            foreach (var v in containedViews)
                v.RemoveFromSuperview();
            containedViews.Clear();
            usedWidth = 0;

            // Only a callback that reports the same URL leads to SetImages, and that call is moved
            // to the main thread.
            lastVideo.SetVideoImage(url, (v) => {
                if (v == url)
                    BeginInvokeOnMainThread(() => SetImages(url));
            });
        }


        protected override void SetupShareButtonInternal()
        {            
            // The share action shows an image instead of text.
            rightButton = new AMAction ();
            rightButton.Image = ImageManager.GetUIImage ("sharev2");
        }

        internal override void Share ()
        {
            Sharer.Instance.OpenShareDialog(this.lastVideo);
        }
        internal override void CleanUp()
        {
            lastVideo.CancelGetVideoImage();
        }
        void SetImages(string url)
        {
            // Reserves 50 points for the image and shows a loading overlay on the container until
            // the load ends.
            SetContainerSize(50f);
            AddLoadingOverlayOn(containerView);

            UIImage.LoadFromUrl(url, (img) =>
            {
                AsyncUpdateOrQueue(() =>
                {
                    // With no image, the container shrinks back to its size without an image and
                    // the overlay is removed.
                    if (img == null)
                    {
                        SetContainerSize(0f);
                        RemoveLoadingOverlayFrom(containerView);
                        return;
                    }
                    try{
                                                // The height keeps the image's aspect ratio. For
                                                // example, a 640 by 360 image has ratio 1.78, so on
                                                // a 320-wide view the height is 300 / 1.78, about
                                                // 168.75.
                                                float aspRatio = (float)img.Size.Width / (float)img.Size.Height;
                    var frameHeight = ((float)(this.View.Frame.Width - ( 2 * padding ))/ aspRatio) ;
                    var imgView = new UIImageView(new CGRect(10, 10f, View.Frame.Width - padding, frameHeight));
                    imgView.Image = img;
							var indicator = new UIImageView();
							indicator.Image = UIImage.FromBundle(@"Images/play");
							// Flexible margins on all sides keep the play icon centred if the
							// image view changes size.
							indicator.AutoresizingMask = UIViewAutoresizing.FlexibleLeftMargin | UIViewAutoresizing.FlexibleRightMargin | UIViewAutoresizing.FlexibleTopMargin | UIViewAutoresizing.FlexibleBottomMargin;

                    indicator.Frame = new CGRect((img.Size.Width / 2) - 15, (img.Size.Height / 2) - 15, 30, 30);
                    imgView.AddSubview(indicator);
                    indicator.Center = imgView.Center;
                    imgView.UserInteractionEnabled = true;

                    // The tap sends "video" plus the URL-encoded video id; an empty response plays
                    // nothing.
                    var tapGesture = new UITapGestureRecognizer(()=>{
						Console.WriteLine("image clicked");
						CallUp.Send("video" + HttpUtility.UrlEncode(lastVideo.VimeoId), (r, e) =>{

							if (string.IsNullOrEmpty(r))
								return;
							var resp = JsonConvert.DeserializeObject<VimeoVideoResponseContainer>(r);
							string bestUrl = null;
                            try{
                                var files = resp.Request.Files;

                                // The HLS URL of the default CDN is used only when every step of
                                // the lookup is present; otherwise the throw sends control to the
                                // DASH fallback in the catch.
                                if(files.Hls != null &&
                                   !string.IsNullOrEmpty(files.Hls.DefaultCdn) &&
                                   files.Hls.Cdns != null &&
                                   files.Hls.Cdns.ContainsKey(files.Hls.DefaultCdn) &&
                                   files.Hls.Cdns[files.Hls.DefaultCdn] != null &&
                                   files.Hls.Cdns[files.Hls.DefaultCdn].Url != null) {
                                    bestUrl = files.Hls.Cdns[files.Hls.DefaultCdn].Url;
                                } else {
                                    throw new InvalidOperationException();
                                }

                            }catch(Exception ex){
                            // If no HLS URL is found, the last DASH stream is used instead. If
                            // that is missing too, nothing is played.
                            if (resp.Request == null || resp.Request.Files == null 
								|| resp.Request.Files.Dash == null || resp.Request.Files.Dash.Streams.LastOrDefault() == null
								|| resp.Request.Files.Dash.Streams.LastOrDefault().Value == null)
								return;
                var strms = resp.Request.Files.Dash.Streams;

                        // The fallback takes the URL of the last entry among the DASH streams.
                        bestUrl = strms.LastOrDefault().Value.Url;
                        }
							if (string.IsNullOrEmpty(bestUrl))
							return;

							BeginInvokeOnMainThread(() => {
								// The player is built on the main thread and set to autoplay, and
								// it is kept in moviePlayer.
								var mpc = new MPMoviePlayerController(NSUrl.FromString(bestUrl))
								{
									ShouldAutoplay = true
								};
								moviePlayer = mpc;
								mpc.View.Frame = View.Bounds;
								View.AddSubview(mpc.View);
								mpc.SetFullscreen(true, true);
								// Leaving full screen stops playback and removes the player's
								// view, returning to the detail screen.
								mpc.DidExitFullscreen += (sender, dea) =>
								{
									mpc.Stop();
									mpc.SetFullscreen(false, true);
									mpc.View.RemoveFromSuperview();
								};
							});           	
						}, "com.ml.pl.VideoDetailViewController", Pelvedor.New.EncryptionType.AES);
					});
                    imgView.AddGestureRecognizer(tapGesture);
                    // Any exception while building the image view collapses the container; the
                    // overlay is removed on both paths.
                    AddInContainer(imgView);}catch(Exception ex){SetContainerSize(0);}
                    RemoveLoadingOverlayFrom(containerView);
                });
            });
        }

        void SetContainerSize(float height)
        {
            // The container starts 220 points down and is the view height plus the extra height
            // plus 40 tall. For example, a 480-high view with 50 extra gives 570, and the scroll
            // content gets the same height.
            this.containerView.Frame = new CGRect(0, 220f, View.Frame.Width, View.Frame.Height + height + (4 * padding));	

			this.scrollView.ContentSize = new CGSize(View.Frame.Width, View.Frame.Height + height + (4 * padding));

            UpdateLabelPositions();
        }
        void AddInContainer(UIView view)
        {          
            // This local padding of 5 hides the class's padding of 10 within this method.
            const int imgsInRow = 3;
            var color =  UIColor.FromRGB(249,249,249);
			var padding = 5f;

            // A view that would pass the container's right edge starts a new row: the used width
            // goes back to 0 and, when its X is not 0, the view moves below its own frame.
            if (usedWidth + padding + view.Frame.Width > containerView.Frame.Width) {
                usedWidth = 0;
                var oldFrame = view.Frame;
                if (oldFrame.X != 0)
                    view.Frame = new CGRect(0 + padding, oldFrame.Y + oldFrame.Height + padding, oldFrame.Width, oldFrame.Height);
            }

            // Each view is placed 5 points after the width already used in the current row.
            view.Frame = new CGRect(usedWidth + padding, view.Frame.Y, view.Frame.Width, view.Frame.Height);
            view.BackgroundColor = color;
            view.Layer.CornerRadius = padding;
            containerView.AddSubview(view);
            containedViews.Add(view);
			// The container is sized to the view's bottom plus 30 and a tenth of the view width.
			// For example, a view at y 10 with height 168.75 on a 320-wide view gives 10 + 168.75
			// + 30 + 32 = 240.75.
			SetContainerSize((float)(view.Frame.Y + view.Frame.Height + ((imgsInRow * 2) * padding) + (View.Frame.Width / 10)));
            // Advances the row by the view's width plus the 5-point gap for the next view.
            usedWidth = padding + usedWidth + view.Frame.Width;
        }

    #region Private
        /// <summary>
        /// Row width used so far, views added to the container, and the player last started.
        /// </summary>
        nfloat usedWidth = 0f;
        readonly List<UIView> containedViews = new List<UIView>();
        MPMoviePlayerController moviePlayer;
        #endregion
    }
}
