/*
 * Shows one news row in a scroll view through a layout template and moves between the rows of the
 * item's list. CurrentCollection builds and caches that list, and Initialize and
 * UpdateFromApplicationItem replace the item, drop the cache and ask the data manager to refresh.
 * A horizontal pan asks Next or Previous for a sibling item, and Step feeds a non-null one back
 * into Initialize, so every move takes the same path. InternalUpdateForm picks the row at
 * CurrentDetailIndex and hands it to the layout, creating the layout when it is missing and
 * disposing it when there are no rows.
 */
using System;
using System.Linq;
using Foundation;
using UIKit;
using Pelvedor;
using System.Collections.ObjectModel;
using System.Collections;
using System.Drawing;

namespace Pelvedor
{
	class NEWSDetailController : WidgetBase, IAMNextPrevious, IAMUpdateable
	{
		UIScrollView scrollView;
		LayoutTemplate layout;
		UIButton moreButton;
		UIButton shareButton;
		
		bool stripFirstImage = false;
		
		ReadOnlyCollection<CMSListContent> currentCollection;
		
		int PADDING{
			get{
				if (Application.RenderInfo.Format == Constants.IPHONE_FORMAT4_TYPE){
					return 23;
				}
				else
				{
					return 11;
				}
			}
		}
		
		float BUTTONHEIGHT{
			get{
				if (Application.RenderInfo.Format == Constants.IPHONE_FORMAT4_TYPE){
					return 80f;
				}
				else
				{
					return 44f;
				}
			}
		}
		
		float BUTTONWIDTH{
			get{
				if (Application.RenderInfo.Format == Constants.IPHONE_FORMAT4_TYPE){
					return 80f;
				}
				else
				{
					return 44f;
				}
			}
		}
		
		public NEWSDetailController () : base()
		{}
		public NEWSDetailController (nint ptr) : base(ptr)
		{}

		public override void ViewDidLoad ()
		{
			base.ViewDidLoad ();
			
			scrollView = new UIScrollView();
			scrollView.ShowsHorizontalScrollIndicator = true;
			scrollView.Frame = View.Bounds;
			View.AddSubview(scrollView);
			// A swipe to the left shows the next row, to the right the one before.
			UIPanGestureRecognizer pan = null;
			// pan is declared before it is assigned so the lambda can read its own recognizer's
			// state and translation. A horizontal move of exactly 0 counts as Next. At either end
			// of the list Sibling returns null, so Step does nothing.
			pan = new UIPanGestureRecognizer(() => { if (pan.State == UIGestureRecognizerState.Ended) Step(pan.TranslationInView(View).X <= 0 ? Next : Previous); });
			View.AddGestureRecognizer(pan);
			
			CreateTemplate();

		}
		
		void CreateTemplate()
		{
			// If this returns null, the same construction is tried once more. If both attempts
			// return null, layout stays null and InternalUpdateForm calls this method again on its
			// next run.
			var newLayout = Valvonix.CommonTools.Instance.TryCatch(()=>new LayoutTemplate((float)Frame.Width, scrollView, false, Application.Configuration.NewsDetailTemplate));
			if(newLayout == null)
			{
				newLayout = Valvonix.CommonTools.Instance.TryCatch(()=>new LayoutTemplate((float)Frame.Width, scrollView, false, Application.Configuration.NewsDetailTemplate));
			}
			layout = newLayout;
		}
		
		internal static void PreInitializeWidget( ApplicationItem instance) 
	  {
	   try
	   {
		   // Each key maps a name to a getter and setter on StorageObject. An exception skips the
		   // remaining registrations and is swallowed.
		   instance.WidgetKeys.Add("scale", new DelegateProperty<ApplicationItem, bool>((obj, val) => obj.StorageObject.Scale = val, (obj)=> obj.StorageObject.Scale));
		   instance.WidgetKeys.Add("layout", new DelegateProperty<ApplicationItem, string>((obj, val) => obj.StorageObject.Layout = val, (obj)=> obj.StorageObject.Layout));
		   instance.WidgetKeys.Add("StripFirstImage", new DelegateProperty<ApplicationItem, bool>((obj, val) => obj.StorageObject.StripFirstImage = val, (obj)=> obj.StorageObject.StripFirstImage));
		   instance.WidgetKeys.Add("scaleSmart", new DelegateProperty<ApplicationItem, bool>((obj, val)=> obj.StorageObject.ScaleSmart = val , (obj) => obj.StorageObject.ScaleSmart));
	   }
	   catch{}
		}
		
		
		void GeneralShareEventHandler(CMSListContent activeItem)
		{
			ServicesHandler.Instance.HandleServiceActivity(activeItem);
		}

		public object CurrentItem{
			get{
				return Item;
			}
		}
		
		/// <summary>
		/// Built on first access and cached until Item is replaced.
		/// The list comes from the package resource if it exists. Otherwise it is the content items
		/// capped at Quantity: "5" with 12 items gives 5, and a non-numeric Quantity falls back to
		/// the whole list.
		/// </summary>
		public IList CurrentCollection{
			get{
            if (currentCollection == null)
            {
                if (DWPackageManager.Instance.DoesResourceExist(Item.StorageObject.WebLocation))
                {
                    currentCollection = new ReadOnlyCollection<CMSListContent>(CMSList.LoadFrom(Item.StorageObject.WebLocation));
                }
                else
                {
                    try
                    {
                        // int.Parse throws on a null or non-numeric Quantity, and the catch then
                        // takes the whole list. A negative value is not caught: with "-3" and 12
                        // items, Math.Min gives -3 and Take yields an empty list.
                        int count = Math.Min(int.Parse(Item.StorageObject.Quantity), Item.DataManager.ContentItems.Count);
                        currentCollection = new ReadOnlyCollection<CMSListContent>(Enumerable.Take<CMSListContent>(Item.DataManager.ContentItems, count).ToList());
                    }
                    catch
                    {
                        // This wraps the content list itself, so later changes to ContentItems
                        // show through. The capped branch instead copies with ToList.
                        currentCollection = new ReadOnlyCollection<CMSListContent>(Item.DataManager.ContentItems);
                    }
                }
            }
            return currentCollection;
	    }
		}

		public void UpdateFromApplicationItem (ApplicationItem newItem)
		{
			Item = newItem;
			// Clearing the cache after Item is replaced makes the next read of CurrentCollection
			// rebuild from the new item.
			currentCollection = null;
			UpdateForm();
		}
		
		protected void UpdateForm()
		{
			this.DataManager.TriggerAsync( (DataTriggerAttribute) DataTrigger );
		}
		
		void InternalUpdateForm()
		{
			if (layout == null){
                this.CreateTemplate();
            }
			
			// With 3 rows and CurrentDetailIndex 5, the index is reset to 0 and the first row is
			// shown. With no rows the layout is disposed and nulled, and the next call rebuilds
			// it.
			if (Item.DataManager.ContentItems.Count > 0)
			{
                CMSListContent content;
                if (Item.DataManager.ContentItems.Count <= Item.CurrentDetailIndex)
                {
                    Item.CurrentDetailIndex = 0;
                }
                content = Item.DataManager.ContentItems[Item.CurrentDetailIndex];
                
				if (layout != null)
				{
					layout.UpdateDataSource(new object[]{content});
				}
			}
			else
			{
				if(layout != null)
				{
					layout.Dispose();
					layout = null;
				}
			}
		}
		
        /// <summary>
        /// Once the view has loaded, the child is shown at once. Before that, an action is stored
        /// that later shows the parent widget's child. Exceptions are swallowed.
        /// </summary>
        void MoreButtonAction(AMSize size)
		{
					try
				{
          if (HasLoaded == true)
          {
              DisplayChild = true;
          }else{
               DisplayChildAction = () => {((WidgetBase)Item.ParentWidget).DisplayChild = true; } ;
          }
				}
				catch
				{}
		}
		
		void NextButtonHandler(object s, EventArgs e)
		{
			if (Item == null)
			{
                return;
			}
			
			if (CurrentCollection.Count == 0)
			{
                return;
			}
			
			// IndexOf gives -1 for a row not in the list, so activeIndex becomes 0. Past the end
			// this wraps: with 4 rows and the current row at 3, activeIndex 4 exceeds 3 and resets
			// to 0. Sibling, by contrast, stops at the ends.
			int activeIndex = CurrentCollection.IndexOf(Item.CurrentListItem) + 1;
			
			if (activeIndex > CurrentCollection.Count - 1)
			{
                activeIndex = 0;
			}
			
			Item.CurrentListItem = (CMSListContent)CurrentCollection[activeIndex];
			
			Title = Item.CurrentListItem.Title;
			UpdateForm();
		}
		
		void ShareButtonHandler(object s, EventArgs e)
		{
			ActionSheetHelper.PrepareActionSheetFrom<CMSListContent>(this,
                  "Mail", "Mail",
                  "Facebook", "Facebook",
				  "Twitter", "Twitter", Item.CurrentListItem, GeneralShareEventHandler);
		}

		/// <summary>
		/// The rows of the screen's item.
		/// </summary>
		ApplicationItemDataManager DataManager { get { return Item.DataManager; } }

		public event EventHandler DidFinishFetchingItems;

		/// <summary>
		/// Shows the item's row (its ExplicitDetailItem, else the current one) and tells that its
		/// neighbours are known.
		/// </summary>
		public void Initialize(ApplicationItem item)
		{
			if (item != null && item.ExplicitDetailItem != null)
				item.CurrentListItem = item.ExplicitDetailItem;
			if (item != null && item.CurrentListItem != null)
				item.CurrentDetailIndex = Math.Max(0, item.DataManager.ContentItems.IndexOf(item.CurrentListItem));
			UpdateFromApplicationItem(item);
			DidFinishFetchingItems?.Invoke(this, EventArgs.Empty);
		}

		/// <summary>
		/// An item showing the row after (or before) the shown one; null at either end.
		/// </summary>
		ApplicationItem Sibling(int step)
		{
			if (Item == null || CurrentCollection == null)
				return null;
			// A current row missing from the list gives IndexOf -1. Next (step 1) then yields
			// index 0, and Previous yields -2 and returns null.
			var index = CurrentCollection.IndexOf(Item.CurrentListItem) + step;
			if (index < 0 || index >= CurrentCollection.Count)
				return null;
			// Each call makes a fresh item for the same widget and parent. The ExplicitDetailItem
			// set here is the row Initialize then selects.
			var sibling = ApplicationItem.Create(Item, Item.Widget, Constants.DATASET_CONFIG_TYPE);
			sibling.Parent = Item.Parent;
			sibling.ExplicitDetailItem = (CMSListContent)CurrentCollection[index];
			return sibling;
		}

		void Step(ApplicationItem sibling)
		{
			if (sibling != null)
				Initialize(sibling);
		}

		public ApplicationItem Next { get { return Sibling(1); } }

		public ApplicationItem Previous { get { return Sibling(-1); } }
    }
}
