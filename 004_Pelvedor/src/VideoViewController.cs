using System;
using System.Linq;
using System.Collections.Generic;

using UIKit;
using MediaPlayer;
using Foundation;
using CoreFoundation;
using System.Dynamic;
using System.Drawing;
using CoreGraphics;

using Pelvedor.New;
using Newtonsoft.Json;
using System.Web;

namespace Pelvedor
{
	[Widget("Video")]
	[Widget("Video", 1, "youtube")]
	[Widget("Video", 2, "rss")]
	[Widget("Video", 3, "boekenplank")]

	[Widget("Video (oud)")]
	[Widget("Video (oud)", 1, "youtube")]
	[Widget("Video (oud)", 2, "rss")]
	[Widget("Video (oud)", 3, "boekenplank")]

	[Widget("InternalVideo", 0)]
    partial class VideoViewController : BaseList<IVideo, UITableViewCell>
    {
        Weergave weergave;

        bool canSubscribe;
        string vidUser;

        bool CanShowHeader {
            set {
            }
        }

        public override void ViewDidLoad()
        {
            base.ViewDidLoad();
            Setup();
        }

        void Setup()
        {
            string weergaveSetting = XAppSettings.Instance.GetSetting ("Weergave");
            if (!string.IsNullOrEmpty (weergaveSetting)) {
                if (weergaveSetting == "Youtube") {
                    weergave = Weergave.Youtube;
                    BindData ();
                } else if (weergaveSetting == "Rss") {
                    weergave = Weergave.Rss;
                    BindData ();
                } else if (weergaveSetting == "Boekenplank") {
                    weergave = Weergave.Boekenplank;
                    this.CanShowHeader = true;
                    BindData ();
                    if (ApplicationItem.File != null)
                        LoadProfileVideos ();
                }
            }
        }

		private bool isLoaded;
        internal override void DrawCell (IVideo item, UITableViewCell cell, NSIndexPath indexPath)
        {
            if (weergave == Weergave.Youtube) {
                var imageview = (UIImageView)cell.ContentView.ViewWithTag (18);

                var url = item.Image;                             
                imageview.Image = null;
                UIImage.LoadFromUrl (url, (img) => {
                    AsyncUpdateOrQueue(() =>
                        {
                            if (img == null || imageview.Image != null)
                                return;
                            
                            imageview.Image = img;                                                                      
                        });
                });                
            }
        }

		private bool didAppear;
		public override void ViewDidAppear(bool animated)
		{
			base.ViewDidAppear(animated);
                				
			#if DEBUG
			#else
			if (!didAppear)
			{
			    didAppear = true;
			    // Delay it so it doesn't happen while the view is dragging (?)
			    DispatchQueue.MainQueue.DispatchAfter(
			        new DispatchTime(DispatchTime.Now, TimeSpan.FromSeconds(10)),
			        () => this.UpdateData(true));
			}
			#endif
		}

        internal override void BindData()
        {
            DataSource = new ListDataSource<IVideo>(this) {
                DataFetch = weergave == Weergave.Youtube ? 
					GetYouTubeVideosForChannelNew :
					weergave == Weergave.Boekenplank ? 
                    (l => VideoViewController.FillBoekenplank(GetYouTubeVideosForChannelNew(l), vidUser)) : 
					(l => GetYouTubeVideosForChannelNew(l))
            };
        }

		enum Weergave
		{
			Youtube = 1,
			Rss = 2,
			Boekenplank = 3,
			PlayList = 4
		}

        internal override void DidSelectRow(IVideo item, NSIndexPath indexPath)
        {
            if (this.weergave == Weergave.Boekenplank) {
                if (!item.IsSystemVideo) {
                    YoutubeVid.SetLastClickedVideo(item);
                    CallUp.Send("subscribed?video=" + item.VimeoId, (res, e) => {
                        try {
                            var obj = Newtonsoft.Json.JsonConvert.DeserializeObject<ShouldSubscribeToVideoResponse> (res);
                            if (!obj.HasSubscribed && !string.IsNullOrEmpty(Widget.Instance.Translate("Subscription to video", "video", "Wilt u dit bericht ontvangen?")) && canSubscribe) {
                                BeginInvokeOnMainThread(() => {
                                    var alert = new UIAlertView(Widget.Instance.Translate("Subscription to video", "video", "Wilt u dit bericht ontvangen?"), null, null, Widget.Instance.Translate("Subscription to video, No", "video", "Nee, niet nu"), Widget.Instance.Translate("Subscription to video, Yes", "video", "Ja, graag"));
                                    alert.WillDismiss += (sender, butt) =>  {
                                        if (butt.ButtonIndex == 1) {
                                            Pelvedor.New.CallUp.Send("subscribe?video=" + item.VimeoId + "&fcmToken=" + Firebase.Service.InstanceId.InstanceId.SharedInstance.Token + "&deviceToken=" + XAppSettings.DeviceToken );  
                                        }
                                        DispatchQueue.MainQueue.DispatchAsync(() => OpenDetail(item, true));
                                    };
                                    alert.Show();
                                });
                            }
                            else if(HttpUtility.UrlDecode(XAppSettings.Instance.AppSettingsConfiguration.GetSetting("FirebaseProjectUrl")) == "https://sample-project.example") {
                                // There is no alert, so open it now
                                BeginInvokeOnMainThread(() => OpenDetail(item, true));
                            }
                        }
                        catch (Exception ex) { 
                            // There was a serialize error, so open it now..
                            BeginInvokeOnMainThread(() => OpenDetail(item, true));
                        }
                    }, "SubscribeVideo"
                    );    
                   
                } 
                else
                    OpenDetail(item, true);
            } 
            else {
                OpenDetail(item, true);
            }
        }
        void OpenDetail(IVideo item, bool animated)
        {
            this.PerformSegue("DetailSegue", new PassthroughArgs(item, typeof(IVideo)));
        }
        public override void DidSelectDisclosureButton(IVideo item, NSIndexPath indexPath)
        {
        }

		void LoadWidgetVideo()
		{
			if (ApplicationItem.File == null && WidgetArgument != null) // resolved from property
			{
                (this.DataSource as ListDataSource<IVideo>).Data.Add((IVideo)WidgetArgument);
				this.pullActionView.EndRefreshing();
                this.TableView.ScrollEnabled = true;
			}
			else
			{
				CallUp.Send(ApplicationItem.File, (res, e) =>
				{
					try
					{
						var obj = Newtonsoft.Json.JsonConvert.DeserializeObject<ConfigurationResponse>(res);
                        BeginInvokeOnMainThread(() => (this.DataSource as ListDataSource<IVideo>).Data.Insert(0, new VMVideo(obj.Data[0])));
					}
					catch(Exception ex)
					{
					}
					BeginInvokeOnMainThread(new Action(() => this.pullActionView.EndRefreshing()));
                    BeginInvokeOnMainThread(() => this.TableView.ScrollEnabled = true);
				}, "com.ml.pl." + this.GetType().FullName);
			}
		}
        void LoadProfileVideos()
        {
            CallUp.Send("video?profile=" + XAppSettings.Instance.GetSetting ("channel") + Uri.EscapeDataString(ApplicationItem.File), (res, e) => {                        
				BeginInvokeOnMainThread(new Action(() => this.pullActionView.EndRefreshing()));
                var convert = FirebaseAnalyticsConverter.PrepareFirebaseData(res);
                if (convert != null)
                    FirebaseAnalytics.Analytics.LogEvent((NSString)"3MediaProjectGekozen", convert);
                try {					
                    var obj = Newtonsoft.Json.JsonConvert.DeserializeObject<ConfigurationResponse> (res);
                    
                    BeginInvokeOnMainThread(() => {                    
						var vidUrl = obj.Data.Last().Url ?? obj.Data.First().Url;
						if (vidUrl == null)
							return;
						vidUrl = vidUrl.Replace("&feature=share", "");
						vidUser = vidUrl.Substring(vidUrl.LastIndexOf("/") + 1); 
                        if (DataSource == null) {
                            DataSource = new ListDataSource<IVideo>(this) {
                                DataFetch = l =>  VideoViewController.FillBoekenplank(VimeoVideoHelper.GetVideos(vidUrl), vidUser)
                            };
                        }
                        (DataSource as ListDataSource<IVideo>).Data.Clear();
                        this.CanShowHeader = true;
                        this.weergave = Weergave.Boekenplank;
                        TableView.ReloadData();
						this.canSubscribe = XAppSettings.Instance.GetSetting("IsSubscribeEnabled") == "true";
                        if(canSubscribe) {
			                CallUp.SendJsonRequest("subscribe/fcm?device=" + ML.AppConfig.App.DeviceToken, "{ \"listItemType\": \"video\","
				            + "\"listName\": \"" + vidUser + "\","
				            + "\"fcmIosCertificate\": \"" + CMS.Shared.CMSSettings.FCMiOSProductionKey
				            + "\", \"fcmToken\": \"" + ML.AppConfig.App.FCMToken + "\"}",
				            (response, exc) => {
				                
				            }, "uuid");
                        }
                        DataSource.UpdateData(false);
                    });
                }
                catch(Exception ex) {
                    
                }

            }, "com.ml.pl.VideoViewController", Pelvedor.New.EncryptionType.RSA);
        }
    }
}
