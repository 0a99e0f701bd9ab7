/*
 * Widget that offers a PDF through a share button. Initialize, run by both constructors, creates
 * the button and finds the data source with ID TagId + ".pdfviewer". When that source updates, the
 * URL property of its data goes to UpdateData, which builds a UIDocumentInteractionController for
 * the file or shows an empty view. UpdateShareButton sets the button image and enabled state from
 * the same data. Next and Previous walk the collection that RequestData takes from the nearest
 * CollectionHolder ancestor.
 */
using System;
using Foundation;
using UIKit;
using System.Collections.Generic;
using CoreGraphics;
using System.Collections.ObjectModel;
using System.Collections;
using Pelvedor.DataModel;
using Pelvedor.Widgets;
using UIImage = UIKit.UIImage;
using Pelvedor.StatusBar;
using Pelvedor.Collection;

namespace Pelvedor
{
	using Controls;
	#pragma warning disable 0169
	
	[Widget("PDFViewer")]
	[Preserve(AllMembers = true)]
	internal class PDFViewerController : WidgetBase, IAMNextPrevious, IAMUpdateable, IWidget
	{
		/// <summary>
		/// Null whenever there is no file; HandleDocButtonClicked, Share and UpdateEmptyView all
		/// depend on that.
		/// </summary>
		UIDocumentInteractionController documentInteractionController;
		ReadOnlyCollection<CMSListContent> collection;
		UIView EmptyView;
		DWLinearLayout linAdditionalButtons;
		UIButton btnShare;
		WebcallDataSource datasource;

		public PDFViewerController() : base()
		{
			InitializeComponent();
			Initialize();
		}

		public PDFViewerController(IntPtr ptr): base(ptr)
		{
			InitializeComponent();
			Initialize();
		}

        private void HandleDocButtonClicked(object sender, EventArgs e)
        {
            this.HandleDocButtonClicked();
        }

		private void HandleDocButtonClicked()
		{
			// Without a document the tap does nothing; otherwise the options menu is anchored to
			// the share button's frame in its superview.
			if(this.documentInteractionController == null)
			{
				return;
			}

			this.documentInteractionController.PresentOptionsMenu(this.btnShare.Frame, this.btnShare.Superview, true);
		}

		private void HandleShareButtonClicked(object sender, EventArgs e)
		{
			this.Share();
		}

		private void PulseAnalyticsStop()
		{
			IWidget widget = this;

			AnalyticsHelper.RecordExit("view", widget.Item);
		}
		
		private void PulseAnalyticsStart()
		{
			IWidget widget = this;

			AnalyticsHelper.RecordEntry("view", widget.Item);
		}
		
		public override void ViewDidLoad()
		{
			base.ViewDidLoad();
			this.View.AddSubview(this.linAdditionalButtons);
			// btnShare and linAdditionalButtons come from Initialize, which the constructors run
			// before the view loads.
			this.btnShare.Hidden = !this.IsSharingEnabled;
		}
		
		private void HideActivityIndicator(object sender, EventArgs args)
		{
			this.SetLoadingFinished();
			this.UpdateEmptyView();
		}
		
		protected override void Dispose(bool disposing)
		{
			// The document controller and the owned views are disposed before the base dispose.
			if(this.documentInteractionController != null)
			{
				this.documentInteractionController.Dispose();
			}
			
			if(this.linAdditionalButtons != null)
			{
				this.linAdditionalButtons.Dispose();
			}
			
			if(this.btnShare != null)
			{
				this.btnShare.Dispose();
			}
			
			if(this.EmptyView != null)
			{
				this.EmptyView.Dispose();
			}

			this.UpdateForm();

			base.Dispose(disposing);
		}
		
		internal override bool IsSharingEnabled
		{	get { return this.Item.Coalesce().GetValue<bool>("Shared", Settings.Current.Gui.ContentSharingEnabled); }}
		
		
		internal override void Share()
		{
			if(this.documentInteractionController == null)
			{
				return;
			}

			var url = this.documentInteractionController.Url;
			
			// The shared items end up in this order: the debug line when Collection.Debug is set,
			// then the share text, then the document URL.
			var items = new List<string>{url.AbsoluteString};
			
			// The template is the item's ShareTextTemplate, else Collection.ShareTextTemplate,
			// else the global one, converted with Item.
			var tryLoadShareText = new DWStringWithParametersConverter(Item
	                  .Coalesce().GetValue("ShareTextTemplate", 
	                                          Item.Coalesce().
	                                          GetValue("Collection.ShareTextTemplate", 
	                                                  Settings.Current.Gui.ShareTextTemplate))).Convert(Item);
			
			items.Insert(0, tryLoadShareText);
			
			if(Item.Coalesce().GetValue("Collection.Debug", false))
				items.Insert(0, Settings.Current.BuildTag+" | "+Settings.Current.CustomerCode+" | "+Settings.Current.Name);
			
			var activityItems = new NSObject[items.Count];
			for(var i = 0; i < items.Count; i++)
			{
				activityItems[i] = new NSString(items[i]);
			}
			
			var controller = new UIActivityViewController(activityItems, null);
			
			// Presented from the key window's root view controller.
			UIApplication.SharedApplication.KeyWindow.RootViewController.PresentViewController(controller, true, null);
		}
		
		private void CreateEmptyView()
		{
			this.EmptyView = new UILabel(this.View.Bounds)
			{
				Text = "Keine PDF-Datei.",
				TextAlignment = UITextAlignment.Center,
				AutoresizingMask = UIViewAutoresizing.FlexibleDimensions,
				Hidden = true
			};
			this.View.AddSubview(this.EmptyView);
		}
		
		private void LoadEmptyView()
		{
			// A view named EmptyView anywhere in the hierarchy is reused; a hidden, centered label
			// is created only when none exists.
			this.EmptyView = DWView.FromRecursiveName("EmptyView", this);
			
			if(this.EmptyView == null)
			{
				this.CreateEmptyView();
			}
		}
		
		private void UpdateEmptyView()
		{
			if(this.EmptyView == null)
			{
				return;
			}

			// The empty view shows exactly when there is no document.
			this.EmptyView.Hidden = this.documentInteractionController != null;
		}

		private void HideButtonContainerWhenEmpty()
		{
			// Only hides the share button; nothing here shows it again.
			if(this.collection == null || this.collection.Count == 0)
			{
				if(this.btnShare != null) this.btnShare.Hidden = true;
			}
		}
		
		/// <summary>
		/// Has three outcomes. Data with a URL shows the downloaded icon and enables sharing. Data
		/// without a URL disables the button, sets its title text and keeps the old image. No data
		/// shows the download icon with the button disabled.
		/// </summary>
		private void UpdateShareButton()
		{
			this.SetLoadingFinished();
			UIImage view = null;
			
			var data = this.datasource.Data;
			
			if(data != null && data.Length != 0)
			{
				var path = this.datasource.Data.GetJObjectPropertyValue(Settings.Current.Properties.TagUrl);
				
				if (!string.IsNullOrWhiteSpace (path))
				{
					view = UIImage.FromFile("clouddownloaded.png");
					this.btnShare.Enabled = true;
				}
				else
				{
					this.btnShare.Enabled = false;
                    this.btnShare.TitleLabel.Text = "Keine PDF-Datei.";
					return;
				}
			}
			else
			{
				view = UIImage.FromFile("clouddownload.png");
				this.btnShare.Enabled = false;
			}
			
			this.btnShare.SetImage(view, UIControlState.Normal);
		}
		
		#region IAMNextPrevious implementation
		public System.Collections.IList CurrentCollection
		{
			get
			{
				return this.collection;
			}
		}
		
		public object CurrentItem
		{
			get
			{
				// Without a collection the widget's own item is current; an item that is not found
				// falls back to the first entry.
				if (this.collection == null || this.collection.Count == 0)
				{
					return this.Item;
				}

				foreach (var entry in this.collection)
				{
					if (ReferenceEquals(entry, this.Item)) return entry;
				}

				return this.collection[0];
			}
		}
		
		public void UpdateFromApplicationItem(ApplicationItem newItem)
		{
			// The exit is recorded before the data source changes, and the entry after.
			this.PulseAnalyticsStop();

			// A validated item wraps the real one under ApplicationItem, which is unwrapped first.
			if(newItem.Value.GetValue<bool>("Validated"))
			{
				newItem = newItem.Value.GetValue<ApplicationItem>("ApplicationItem");
			}

			this.datasource.UpdateData(newItem);
			this.ApplyOutlets ();
			this.PulseAnalyticsStart();
		}

		public event EventHandler DidFinishFetchingItems;

		void IAMNextPrevious.Initialize(ApplicationItem item)
		{
			this.UpdateFromApplicationItem(item);
			// Listeners hear about fetching only after the item has been applied.
			this.DidFinishFetchingItems?.Invoke(this, EventArgs.Empty);
		}

		// The item of the collection entry next to the current one; null at either end.
		ApplicationItem Sibling(int step)
		{
			// An item missing from the collection gives index -1 and so null. With three entries
			// and the current one at index 2, Next is null and Previous is the item of entry 1.
			var index = this.collection == null ? -1 : this.collection.IndexOf(this.CurrentItem as CMSListContent);
			return index < 0 || index + step < 0 || index + step >= this.collection.Count ? null : this.collection[index + step].ParentCMSItem;
		}

		public ApplicationItem Next { get { return this.Sibling(1); } }

		public ApplicationItem Previous { get { return this.Sibling(-1); } }

		ApplicationItem IWidget.Item { get { return this.Item; } }

		ReadOnlyCollection<CMSListContent> IWidget.GetCollection(CollectionHolder holder)
		{
			return holder.Collection;
		}
		#endregion
		
		protected virtual void UpdateForm(bool scrollToTop = true, string layout = null)
		{
		}
		#region 	
		internal void Initialize()
		{
			this.btnShare = new UIButton(UIButtonType.Custom);
			this.btnShare.TouchUpInside += this.HandleDocButtonClicked;
			this.linAdditionalButtons = new DWLinearLayout(Orientation.Horizontal);
			this.linAdditionalButtons.AddSubview(this.btnShare);
			// Failures pop up the exception text. Updates pass the data's URL property, or an
			// empty string when there is no data, to UpdateData. UpdateShareButton is the third
			// hook.
			var signSet = this.datasource = this.datasource.Coalesce().FindDataSource(Settings.TagId + ".pdfviewer");
			if (signSet != null) signSet.HookEvents(false, new DataSourceUpdateFailedEventHandler((sender, ex) =>
					Dialogs.Dialog.Popup("Error", ex.ToString(), "OK")),
					()=>this.UpdateData(string.IsNullOrEmpty(this.datasource.Data) ? "" : this.datasource.Data.GetJObjectPropertyValue(Settings.Current.Properties.TagUrl)),
					UpdateShareButton);
		}

		internal void RequestData()
		{
			// Walks up from the superview to the first CollectionHolder ancestor and takes its
			// collection; with no such ancestor, the fallback below applies.
			for(var collectionHolder = this.View.Superview.To<UIView>(); collectionHolder != null; collectionHolder = collectionHolder.Superview)
			{
				if (!collectionHolder.IsKindOfClass (new ObjCRuntime.Class (typeof(CollectionHolder)))) continue;
					
				var collection = collectionHolder.To<CollectionHolder>();
				
				this.collection = this.To<IWidget>().GetCollection(collection);
				break;
			}

			// The fallback is one entry pointing at this item's Id, so Next and Previous both give
			// null.
			this.collection = (this.collection == null) 
			                  ? new ReadOnlyCollection<CMSListContent>(new[]{new CMSListContent{ApplicationItemId = this.Item.Id}}) 
			                  : this.collection;
		}
		
		private void UpdateData(string filePath)
		{
			// An empty path drops the document and shows the empty view; any other path is opened
			// as a local file URL.
			if(String.IsNullOrWhiteSpace(filePath))
			{
				this.documentInteractionController = null;
				this.ShowEmptyView();
			}else
			{
				this.documentInteractionController = UIDocumentInteractionController.FromUrl(NSUrl.FromFilename(filePath));
			}
			
			// Afterwards the loading state ends and the empty view follows the new document state.
			this.HideActivityIndicator(null, null);
			this.HideButtonContainerWhenEmpty();
		}
		
		private void ShowEmptyView()
		{
			// The empty view is loaded only when it is first needed.
			if(this.EmptyView == null)
			{
				this.LoadEmptyView();
			}
			
			this.HideActivityIndicator(null, null);
		}
		#endregion
	}
}
