using System;
using System.Drawing;
using System.Collections.Generic;
using UIKit;
using ObjCRuntime;
using System.Linq;
using CoreGraphics;

namespace Pelvedor
{
	[Widget("Shake")]
	class ShakeRequestsViewController : TemplateBaseList<CMSListContent>
	{
		Services.IShakerService service;
		string selection;
		string confirmPending;
		UIButton btnConfirm, btnCancel;
		PulseTimer timer;
		/// <summary>
		/// The visible instance, so the static Shake script method can refresh it. It is set on
		/// start and never cleared here.
		/// </summary>
		public static ShakeRequestsViewController Showing;
		UIImage checkboxImage;
		
		[ScriptMethod("Shake")]
		internal static void Shake()
		{
			if (Showing != null)
				Showing.RefreshDataRemote();
		}
		
		public ShakeRequestsViewController() : base() 
		{
		}
		
		public ShakeRequestsViewController (IntPtr handle) : base (handle)
		{
		}
		
		protected override void ViewDidStart() 
		{
			base.ViewDidStart();
			
			Showing=this;
			
			service=Services.Shaker.Instance;
			
			// Loads requests and sorts them newest first by CurrentUpdate, updating the UI on the
			// main thread.
			service.LoadList(90, sx => InvokeOnMainThread( delegate 
			{
				// The comparer swaps its arguments, so OrderBy yields descending dates.
				var reverseComparer=Comparer<DateTime>.Create( (a,b) => b.CompareTo(a) );
				data = new List<CMSListContent>(sx.Select(Shaker2CMSContent)).OrderBy(d => d.CurrentUpdate, reverseComparer).ToList();
				
				TableView.ReloadData();	
				HideActivityIndicator();
			})); 
			
			Func<UIButton,nfloat,UIButton> createButton = (UIButton button,nfloat tabThirdWidth) => {
				button.Frame=new CGRect(0, 0, tabThirdWidth, BtnBack.Frame.Height);
				
				button.Layer.ShadowPath=CGPath.FromRect(new CGRect(0, BtnBack.Frame.Size.Height-1.5f, tabThirdWidth, 1.5f));
				button.Layer.ShadowRadius=1.1f;
				button.Layer.ShadowOpacity=1.0f;
				button.Layer.ShadowOffset=new CGSize(0.45f, 2f);
				button.Layer.MasksToBounds=false;
				
				button.SetBackgroundColor(UIColor.FromRGB(250,250,250),UIControlState.Highlighted);
				button.SetBackgroundColor(UIColor.FromRGB(240,240,240),UIControlState.Normal);
				button.LineBreakMode=UILineBreakMode.WordWrap;
				button.Layer.BorderColor=UIColor.White.CGColor;
				button.Layer.BorderWidth=1;
				
				return button;
			};
			
			// Despite the name, this is half the view width. Confirm fills the left half and
			// Cancel the right half along the bottom edge.
			var tabThirdWidth=View.Frame.Width/2;
			btnConfirm=createButton(Services.ContextService.Context.CreateButton(Services.ContextService.Context.SharedStrings, "Confirm Selected"), tabThirdWidth);
			btnCancel=createButton(Services.ContextService.Context.CreateButton(Services.ContextService.Context.SharedStrings,"Cancel"), tabThirdWidth);
			btnConfirm.Frame=new CGRect(0,View.Frame.Height-btnConfirm.Frame.Height,tabThirdWidth,btnConfirm.Frame.Height);
			btnCancel.Frame=new CGRect(tabThirdWidth,View.Frame.Height-btnCancel.Frame.Height,tabThirdWidth,btnConfirm.Frame.Height);
			// Both buttons start hidden. Nothing in this class shows them again after they are
			// hidden.
			btnConfirm.Hidden=btnCancel.Hidden=true;
			
			View.Add(btnCancel);
			View.Add(btnConfirm);
			
			btnConfirm.TouchUpInside += (sender, e) => ConfirmSelectedShake();
			// Cancel drops any pending confirmation, stops the service, clears every check mark
			// and resets the selection before hiding the buttons.
			btnCancel.TouchUpInside += delegate {
				if(confirmPending!=null) service.CancelConfirm(confirmPending);
				if(service!=null) service.Shutdown();
				data.ForEach(d => {d[Settings.ISCHECKEDZ]=false;});
				selection=null; confirmPending=null;
				TableView.ReloadData();
				btnConfirm.Hidden=btnCancel.Hidden=true;
			};
			
			checkboxImage=UIImage.FromBundle("icon_unchecked_white").CreateTintedImage(Pelvedor.Theme.DetailColor, true);
		}
		
		/// <summary>
		/// Sends the current selection value as the chosen shake and its confirmation, then clears
		/// all check marks.
		/// </summary>
		void ConfirmSelectedShake()
		{
			service.SetCurrentShake(selection);
			service.ConfirmResponse(selection);
			
			foreach(var row in data) row[Settings.ISCHECKEDZ]=false;
			
			btnConfirm.Hidden=btnCancel.Hidden=true;
			Success("Shake Confirmed.");
		}
		
		public void RefreshDataRemote()
		{	
			Action<List<Services.ShakeInfo>> callback = sx => InvokeOnMainThread( delegate 
			{
				// An empty or null reply keeps the current list instead of blanking it.
				if(sx==null || sx.Count==0) return;
				var reverseComparer=Comparer<DateTime>.Create( (a,b) => b.CompareTo(a) );
				data = new List<CMSListContent>(sx.Select(Shaker2CMSContent)).OrderBy(d => d.CurrentUpdate, reverseComparer).ToList();
					
				TableView.ReloadData();	
			});  
			
			service.LoadList(90, callback);
		}
		
		internal override void DrawCell(CMSListContent item, UITableViewCell cell, Foundation.NSIndexPath indexPath)
		{
			base.DrawCell(item, cell, indexPath);
		}

		internal override void DidSelectRow(CMSListContent item, Foundation.NSIndexPath indexPath)
		{
			// New selections are blocked while a confirmation is pending, and already-checked rows
			// are rejected.
			if(confirmPending!=null) {
				this.BeginInvokeOnMainThread( ()=> Pulse("Please first confirm or cancel pending shake.") );
				return;
			}
			
			if((bool)item[Settings.ISCHECKEDZ]) {
				this.BeginInvokeOnMainThread( ()=> Pulse("Already in use.") );
				return;
			}
			
			// Selection is exclusive: every row is unchecked before this one is checked.
			foreach(var row in data) row[Settings.ISCHECKEDZ]=false;
			item[Settings.ISCHECKEDZ]=true;
			selection=item["Id"] as string;
			btnConfirm.Hidden=btnCancel.Hidden=false;
			
			this.BeginInvokeOnMainThread( ()=> TableView.ReloadData());
		}
		
		protected override void BindCellData(LayoutTemplate template, CMSListContent obj) 
		{
			TableView.SeparatorInset=UIEdgeInsets.Zero;
			
			// Binds a copy, so the body and checkbox values added for display never touch the
			// stored row.
			var copy=new CMSListContent(obj);
			
			copy[Settings.CHECKBOXZ]=false;
			
			foreach(Pelvedor.TemplateRow row in template.Rows) {
				if(row.Content is PromptView<LabelLayoutProvider>) {
					var content=row.Content as PromptView<LabelLayoutProvider>;
					
					if(content.Name==Settings.CHECKBOXZ) {
						// The check state is read from the original row, since the copy only has
						// the checkbox flag reset.
						if((bool)obj[Settings.ISCHECKEDZ]) {
							content.Image=UIImage.FromBundle("icon_user_selected_white").CreateTintedImage(Pelvedor.Theme.DetailColor, true);
						}
						else 
							content.Image=checkboxImage;
						row.UpdateLayout();
					}
				}
			}
			
			foreach(TemplateRow row in template.Rows)
				if(row.Content is PromptView<WebLayoutProvider>)
			{
				// The body is built from HTML-encoded SSID and check-in values, so they show as
				// text inside the web row.
				var source=new {
					body=string.Format("SSID: {0}<br/>Checked-in: {1}", System.Net.WebUtility.HtmlEncode(Convert.ToString(copy[Settings.SSIDZ])), System.Net.WebUtility.HtmlEncode(Convert.ToString(copy[Settings.CHECKEDINZ])))
				};
				
				copy.SetProperties(source);
			}
			
			prompt.Template=prompt.Template.GenerateLink(copy);
			
			base.BindCellData(template, copy);
			
			// Visible cells are relaid with their cached data after each bind, so rows already on
			// screen pick up check-mark changes.
			foreach(DWViewHolderCell cell in TableView.VisibleCells) {
				UpdateCellLayout(template, (CMSListContent)cell.CurrentHolder.CachedData, cell);
			}
		}
		
		/// <summary>
		/// A request as a row of the list: the other's name, photo, device and id, unchecked.
		/// </summary>
		static CMSListContent Shaker2CMSContent(Services.ShakeInfo shake)
		{
			var row=new CMSListContent { Name=shake.Name, ImageId=shake.PhotoId };
			row["Id"]=shake.Id;
			row["DeviceId"]=shake.DeviceId;
			row[Settings.ISCHECKEDZ]=false;
			row.CurrentUpdate=DateTime.Now;
			return row;
		}
	}
		
	/// <summary>
	/// Serialization-only contracts: the properties have setters alone and store their values in
	/// private fields.
	/// </summary>
	[Serializable]
	[System.Runtime.Serialization.DataContractAttribute(Name="urls")]
	[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1812:AvoidUninstantiatedInternalClasses")]
	[global::Foundation.PreserveAttribute(AllMembers=true)]
	class UrlsEntity {
		
		private string _url;
		
		private string _displayUrl;
		
		private string _expandedUrl;
		
		private System.Collections.Generic.List<long> _indices;

		[System.Runtime.Serialization.DataMemberAttribute(Name="url")]
		public string URL {
			set {
				_url = value;
			}
		}

		[System.Runtime.Serialization.DataMemberAttribute(Name="display_url")]
		public string DisplayUrl {
			set {
				_displayUrl = value;
			}
		}

		[System.Runtime.Serialization.DataMemberAttribute(Name="expanded_url")]
		public string ExpandedUrl {
			set {
				_expandedUrl = value;
			}
		}

		[System.Runtime.Serialization.DataMemberAttribute(Name="indices")]
		public System.Collections.Generic.List<long> Indices {
			set {
				_indices = value;
			}
		}
	}

	/// <summary>
	/// This entity describes ‘one of four’ available resized images for a given photo. Generally, photos appearing in stream types are resized to ‘small’, appearing in permalinks the ‘medium’ format and in a photo place pages as ‘thumb’. The original image posted on Twitter is returned by the ‘large’ type.
	/// </summary>
	[Serializable]
	[System.Runtime.Serialization.DataContractAttribute]
	[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1812:AvoidUninstantiatedInternalClasses")]
	[global::Foundation.PreserveAttribute(AllMembers=true)]
	class EntitySize {
		
		private string _resize;
		
		private long _width;
		
		private long _height;

		[System.Runtime.Serialization.DataMemberAttribute(Name="resize")]
		public string resize {
			set {
				_resize = value;
			}
		}

		/// <summary>
		/// Width in pixels of this image.
		/// </summary>
		[System.Runtime.Serialization.DataMemberAttribute(Name="w")]
		public long width {
			set {
				_width = value;
			}
		}

		/// <summary>
		/// Height in pixels of this image.
		/// </summary>
		[System.Runtime.Serialization.DataMemberAttribute(Name="h")]
		public long height {
			set {
				_height = value;
			}
		}
	}

	[Serializable]
	[System.Runtime.Serialization.DataContractAttribute(Name="sizes")]
	[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1812:AvoidUninstantiatedInternalClasses")]
	[global::Foundation.PreserveAttribute(AllMembers=true)]
	class EntitySizes {
		
		private EntitySize _large;
		
		private EntitySize _medium;
		
		private EntitySize _small;
		
		private EntitySize _thumb;

		/// <summary>
		/// Information for the ‘large’ size of this photo.
		/// </summary>
		[System.Runtime.Serialization.DataMemberAttribute(Name="large")]
		public EntitySize Large {
			set {
				_large = value;
			}
		}

		/// <summary>
		/// Information for the ‘medium’ size of this photo.
		/// </summary>
		[System.Runtime.Serialization.DataMemberAttribute(Name="medium")]
		public EntitySize Medium {
			set {
				_medium = value;
			}
		}

		/// <summary>
		/// Information for the ‘small’ size of this photo.
		/// </summary>
		[System.Runtime.Serialization.DataMemberAttribute(Name="small")]
		public EntitySize Small {
			set {
				_small = value;
			}
		}

		/// <summary>
		/// Information for the ‘thumb’ size of this photo.
		/// </summary>
		[System.Runtime.Serialization.DataMemberAttribute(Name="thumb")]
		public EntitySize Thumb {
			set {
				_thumb = value;
			}
		}
	}

	[Serializable]
	[System.Runtime.Serialization.DataContractAttribute(Name="media")]
	[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1812:AvoidUninstantiatedInternalClasses")]
	[global::Foundation.PreserveAttribute(AllMembers=true)]
	class MediaEntity {
		
		private long _iD;
		
		private string _id_Str;
		
		private string _mediaUrl;
		
		private string _mediaUrlHttps;
		
		private string _uRL;
		
		private EntitySizes _sizes;
		
		private string _displayUrl;
		
		private string _expandedUrl;
		
		private string _type;
		
		private System.Collections.Generic.List<int> _indices;

		[System.Runtime.Serialization.DataMemberAttribute(Name="id")]
		public long ID {
			set {
				_iD = value;
			}
		}

		[System.Runtime.Serialization.DataMemberAttribute(Name="id_str")]
		public string Id_Str {
			set {
				_id_Str = value;
			}
		}

		[System.Runtime.Serialization.DataMemberAttribute(Name="media_url")]
		public string MediaUrl {
			set {
				_mediaUrl = value;
			}
		}

		[System.Runtime.Serialization.DataMemberAttribute(Name="media_url_https")]
		public string MediaUrlHttps {
			set {
				_mediaUrlHttps = value;
			}
		}

		[System.Runtime.Serialization.DataMemberAttribute(Name="url")]
		public string URL {
			set {
				_uRL = value;
			}
		}

		[System.Runtime.Serialization.DataMemberAttribute]
		public EntitySizes sizes {
			set {
				_sizes = value;
			}
		}

		[System.Runtime.Serialization.DataMemberAttribute(Name="display_url")]
		public string DisplayUrl {
			set {
				_displayUrl = value;
			}
		}

		[System.Runtime.Serialization.DataMemberAttribute(Name="expanded_url")]
		public string ExpandedUrl {
			set {
				_expandedUrl = value;
			}
		}

		/// <summary>
		/// This type value is currently always set to ‘photo’. In future this could represent other types of media that can uploaded for display on Twitter
		/// </summary>
		[System.Runtime.Serialization.DataMemberAttribute(Name="type")]
		public string Type {
			set {
				_type = value;
			}
		}

		[System.Runtime.Serialization.DataMemberAttribute(Name="indices")]
		public System.Collections.Generic.List<int> Indices {
			set {
				_indices = value;
			}
		}

		public string type {
			get {
				return _type;
			}
		}
	}

	/// <summary>
	/// Adds information for multiple images or include video file variants in the form of an array.
	/// </summary>
	[Serializable]
	[System.Runtime.Serialization.DataContractAttribute(Name="media")]
	[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1812:AvoidUninstantiatedInternalClasses")]
	[global::Foundation.PreserveAttribute(AllMembers=true)]
	class ExtendedMediaEntity : MediaEntity {
		
		private VideoInfo _videoInfo;

		[System.Runtime.Serialization.DataMemberAttribute(Name="video_info")]
		public VideoInfo VideoInfo {
			set {
				_videoInfo = value;
			}
		}

		/// <summary>
		/// The video's variants; a photo has none.
		/// </summary>
		public VideoInfo video_info {
			get {
				return _videoInfo ?? new VideoInfo ();
			}
		}
	}

	/// <summary>
	/// When present, the entity includes video information related to any video content uploaded by the user using Twitter’s video media upload tools.
	/// </summary>
	[Serializable]
	[System.Runtime.Serialization.DataContractAttribute(Name="video_info")]
	[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1812:AvoidUninstantiatedInternalClasses")]
	[global::Foundation.PreserveAttribute(AllMembers=true)]
	class VideoInfo {
		
		private System.Collections.Generic.List<int> _aspectRatio;
		
		private int _durationMillis;
		
		private System.Collections.Generic.List<VideoVariant> _variants;

		[System.Runtime.Serialization.DataMemberAttribute(Name="aspect_ratio")]
		public System.Collections.Generic.List<int> AspectRatio {
			set {
				_aspectRatio = value;
			}
		}

		/// <summary>
		/// Note: this attribute is only set for video types, not gif Type
		/// </summary>
		[System.Runtime.Serialization.DataMemberAttribute(Name="duration_millis")]
		public int DurationMillis {
			set {
				_durationMillis = value;
			}
		}

		[System.Runtime.Serialization.DataMemberAttribute(Name="variants")]
		public System.Collections.Generic.List<VideoVariant> Variants {
			set {
				_variants = value;
			}
		}

		public System.Collections.Generic.List<VideoVariant> variants {
			get {
				return _variants ?? new System.Collections.Generic.List<VideoVariant> ();
			}
		}
	}

	/// <summary>
	/// There may be multiple video variant types provided to allow for multiple file encoding types and bitrates of the video content.
	/// </summary>
	[Serializable]
	[System.Runtime.Serialization.DataContractAttribute(Name="variants")]
	[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1812:AvoidUninstantiatedInternalClasses")]
	[global::Foundation.PreserveAttribute(AllMembers=true)]
	class VideoVariant {
		
		private int _bitrate;
		
		private string _contentType;
		
		private string _url;

		[System.Runtime.Serialization.DataMemberAttribute(Name="bitrate")]
		public int Bitrate {
			set {
				_bitrate = value;
			}
		}

		[System.Runtime.Serialization.DataMemberAttribute(Name="content_type")]
		public string ContentType {
			set {
				_contentType = value;
			}
		}

		[System.Runtime.Serialization.DataMemberAttribute(Name="url")]
		public string Url {
			set {
				_url = value;
			}
		}

		public int bitrate {
			get {
				return _bitrate;
			}
		}

		public string url {
			get {
				return _url;
			}
		}
	}
}
