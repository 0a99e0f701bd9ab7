/*
 * Places ad banners in two ways. Inject pins the provider's banner view to the bottom of a host
 * controller's view. AdCell fills a table cell with either that banner or a gray placeholder built
 * from fakeAdTemplate. The static Current is the last AdService constructed; Prepare creates its
 * provider on first use from the active player's or the global advertising setting, and Reset
 * forces that again. Ad views are found again by TAG_ADBANNER and TAG_INACTVE, so each injection
 * first removes the earlier one.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using CoreGraphics;
using Foundation;
using UIKit;

namespace Pelvedor
{
	
	using DataModel;
	using CellCreator;
	#pragma warning disable 0024, 1720
	[PelvedorID ("f3b5d893-9734-4b96-960f-90cdf1f4951b", "Ad and monetization framework")]
	[Preserve (AllMembers = true)]
	[DebuggerDisplay ("AdManager({Provider})")]
	internal class AdService : IAdService {
		
		internal const int TAG_ADBANNER = 9999;
		internal const int TAG_INACTVE = 9998;
		internal const string SimulatedProviderID = "398d5b3f-9734-4b96-960f-90cdf1f4951c";
		
		/// <summary>
		/// RegisterAdProvider looks the active advertising setting up here, with
		/// SimulatedProviderID given as the fallback.
		/// </summary>
		static internal readonly Dictionary<string, string> ProviderMapping = new Dictionary<string, string> {
			{"E661D583-238E-40C4-9345-E5DA20FD61BB","iAd"},
			{"F7EDA50C-0F38-4FD5-8436-6A1E697F22F1","AdMob"},
		};
		
		IAdProvider provider;
		
		/// <summary>
		/// Set only after a provider was created without throwing; Prepare keeps retrying
		/// registration while it is false.
		/// </summary>
		bool initialized;
		
		/// <summary>
		/// The most recently constructed instance; IsAvailable, Prepare, Reset, Inject and AdCell
		/// all act through it.
		/// </summary>
		static AdService Current = null;
		
		public bool IsActive { get { return provider != null; } }
		public string Provider { get { return provider == null ? null : provider.GetType().Name; } }
		/// <summary>
		/// Neither has a setter or an initializer, so both stay 0; the interface versions below
		/// also give 0 whenever fakeAdContent is null or no provider exists.
		/// </summary>
		public static int Rotation { get; }
		public static int InitialOffset { get; }
		public static string Slot { set { slot = value; } }
		public static CMSListContent FakeAdContent { set { fakeAdContent = value; } }
		int IAdService.Rotation{ get { return fakeAdContent == null || !IsActive ? 0 : Rotation; } }
		int IAdService.InitialOffset{ get { return fakeAdContent == null || !IsActive ? 0 : InitialOffset; } }
		/// <summary>
		/// The slot name is reported only while no fake ad content is set; with fake content the
		/// interface gives null.
		/// </summary>
		string IAdService.Slot{  get { return fakeAdContent == null ? slot : null; } }
		public static string[] BannerSlots, CellSlots;
		static string slot; static CMSListContent fakeAdContent = null;
		static readonly string fakeAdTemplate;
		internal class AdCell : UITableViewCell {
			BaseView holder;
			int key;
			UITableView tableView;
			string template;
			internal UITableView TableView { set{ tableView = value; Update(null, null); } }
			internal string Template { set{ template = value; Update(null, null); } }
			/// <summary>
			/// Shared by every AdCell: maps each size key to a height, filled first with the key
			/// itself.
			/// </summary>
			static Dictionary<int, nfloat> heights = new Dictionary<int, nfloat>();
			void InjectIntoCell (UIView ad, UITableViewCell cell, Action cleaner = null) {
				cell.WithClearBackground().ClipsToBounds 
					= cell.ContentView.ClipsToBounds = cell.SelectedBackgroundView.ClipsToBounds = true;
				ContentView.ClipsToBounds = ClipsToBounds = tableView.ClipsToBounds = true;
				ad.Frame = new CGRect(-(key / 2f * heights[key]), 4f, 320f, heights[key]);
				// Earlier ad views in the cell are removed first; i-- revisits the index because
				// each removal shifts the later subviews down.
				for(var i = 0; i < cell.ContentView.Subviews.Length; ++i) 
					if(cell.ContentView.Subviews[i].Tag.To<int>().In(TAG_ADBANNER, TAG_INACTVE))
						cell.ContentView.Subviews[i--].RemoveFromSuperview();
				// The row at point (0, 1000) decides placement: in section 0 the ad goes under the
				// whole cell, which is tagged TAG_INACTVE, and this cell's own content view is
				// hidden; otherwise the ad sits at the back of the cell's content view.
				if(tableView.IndexPathForRowAtPoint(new CGPoint(0,1000)).Section == 0){
					cell.WithTag(TAG_INACTVE).InsertSubview(ad, 0); UpdateLayout();
					ContentView.Hidden = true;
				} else {
					cell.ContentView.InsertSubview(ad, 0);
					ContentView.Hidden = false;
				}
				
				// Layout is reapplied whenever the app returns to the foreground.
				this.AddObserver<AppStates.WillEnterForeground>(state=>UpdateLayout(),false);
			}
		
	        /// <summary>
	        /// Does nothing until TableView is set. The placeholder holder is built only once, so a
	        /// Template set after that does not reach it. With no cell given, as from the TableView
	        /// and Template setters, the ad goes into this cell.
	        /// </summary>
	        internal void Update (UITableViewCell cell, NSIndexPath path) {
				if(tableView == null)
					return;
				if(holder == null) {
					var content = new CMSListContent();
					// The template text fills the {0} slot of fakeAdTemplate, which is the height
					// of the gray placeholder block.
					content.Layout = string.Format(fakeAdTemplate, template);
					content.DefaultTitle = "AD TITLE";
					content.DefaultContentTitle = "AD CONTENT";
					var adLabel = new CMSListContent.DataField{ Name = "ADTAG", Parent = content, Value = "AD" };
					content.Data.Add(adLabel);
					content.Instructions = HtmlConverter.Current.Convert(content.Layout, content.Data);
					var item = new ListCollectionItem{
						Binding = content
					};
					holder = CellFactory.Current.CreateCell(item,tableView,NSIndexPath.Create(new nint[] {5,5}));
				}
				// A live provider's banner takes precedence over the placeholder.
				if(AdService.IsAvailable)
					InjectIntoCell(Current.provider.BannerView, cell ?? this);
				else
					InjectIntoCell(holder, cell ?? this);
	        }
			
			/// <summary>
			/// The size key is the wrapped cell's height, or 50 without one, plus 10 when fake ad
			/// content is set. A 44-point cell with fake content gives key 54 and, the first time,
			/// height 54.
			/// </summary>
			internal AdCell(UITableViewCell wrapped, string ReusableString = "adcell") : base(UITableViewCellStyle.Default, ReusableString) {
				var dcount = fakeAdContent != null ? 10 : 0;
				key = (wrapped == null ? 50 : (int)wrapped.Frame.Height) + dcount;
				
				if (!heights.ContainsKey(key))
					heights[key] = key;
				this.HideSeparator();
			}
			/// <summary>
			/// Skips an empty content view. Otherwise it sizes the content view's superview to the
			/// stored height, starting 3.7 points down, and reframes the content view's first
			/// subview.
			/// </summary>
			void UpdateLayout() {
				if(ContentView.Subviews.Length == 0)
					return;
				ContentView.Superview.Bounds = new CGRect (0, 3.7f, 320f, heights[key]);
				ContentView.Subviews[0].Frame = new CGRect(-(key / 2f * heights[key]), 4f, 320f, heights[key]);
			}
			public override void LayoutSubviews() {
				base.LayoutSubviews ();
				UpdateLayout ();
				// The placeholder is laid out again only while fake ad content is set.
				if(holder != null && fakeAdContent != null) 
					holder.UpdateLayout();
			}
		}
		static AdService() {
			fakeAdTemplate = @"<div style='background-color:gray;width:45px;height:13px;color:white;'>z-ANZEIGE</div><div style='background-color:gray;width:100%;height:{0}px;'>";
		}
		
		public static bool IsAvailable { get { return Current != null && Current.IsActive; } }
		/// <summary>
		/// Each new instance replaces Current.
		/// </summary>
		public AdService() { Current = this; }
		
		/// <summary>
		/// Creates the provider on first use only. After a failed creation initialized stays false,
		/// so the next call tries again.
		/// </summary>
		static void Prepare() {
			if(Current != null && !Current.initialized)
				Current.RegisterAdProvider();
		}

		void RegisterAdProvider(bool force = false) {
			// The active player's setting takes precedence over the global one.
			var activeProvider = UserManager.ActivePlayer == null ? Settings.Current.Advertising.Provider 
				: UserManager.ActivePlayer.CurrentSettings.Advertising.Provider;
			// An existing provider is kept unless force is set.
			if(this.provider != null && !force)
				return;
			try {
				this.provider = ReflectionHelper.CreateProvider (ProviderMapping.GetValue (activeProvider, SimulatedProviderID))
					.To<IAdProvider> ();
				this.initialized = true;
				Log.Dump (null,
				          "Creating provider for setting: "
				          + ProviderMapping.GetValue (activeProvider, Settings.Current.Advertising.Provider),
					ErrorSeverity.Verbose, LogCategories.IO);
			} catch {
				// A failed creation leaves no provider, so IsActive and IsAvailable become false.
				Shutdown();
			}
		}

		void Shutdown() {
			this.provider = null;
		}
		
		public static void Reset() {
			if (Current == null)
				return;
			// Recreates the provider from the current settings even when one already exists.
			Current.RegisterAdProvider(force: true);
		}
		
		#region Injection
		private void InjectInternal (UIViewController host) {
			// Hosts titled Main never get a banner.
			if(host.Title == "Main")
				return;
			Prepare();
			if(provider != null)
				InjectInHost(provider.BannerView, host);
		}
		void InjectInHost (UIView view, UIViewController host, Action cleaner = null) {
			Prepare();
			host.ExecuteOrQueue(controller => {
				var container = controller.View;
				// Any earlier banner in the host view is removed first, so banners do not pile up.
				for(var i = 0; i < container.Subviews.Length; ++i)
					if(container.Subviews[i].Tag == TAG_ADBANNER)
						container.Subviews[i--].RemoveFromSuperview();
				view.Tag = TAG_ADBANNER;
				// The banner spans the full width at the bottom. In a 568-point-high view a
				// 50-point banner starts at y 518, and the autoresizing mask keeps it pinned there
				// when the view resizes.
				view.Frame = new CGRect(new CGPoint(0, container.Frame.Height - view.Frame.Height),
					new CGSize(container.Frame.Width, view.Frame.Height));
				view.AutoresizingMask = UIViewAutoresizing.FlexibleTopMargin | UIViewAutoresizing.FlexibleWidth;
				container.AddSubview(view);
				
				// On return to the foreground only the y position is recomputed; the size is kept.
				this.AddObserver<AppStates.WillEnterForeground>(change => {
					view.Frame = new CGRect(new CGPoint(0, container.Frame.Height - view.Frame.Height), view.Frame.Size);
				},false);
			});
			// cleaner runs right after ExecuteOrQueue returns, not inside the block.
			if(cleaner != null)
				cleaner();
		}
		/// <summary>
		/// Does nothing until an AdService has been constructed.
		/// </summary>
		public static void Inject (UIViewController host) {
			if (Current == null)
				return;
			Current.InjectInternal(host);
		}
		#endregion
	}
}
