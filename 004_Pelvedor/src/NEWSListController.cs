/*
 * Lists news rows, each drawn by a view holder built from ListTemplate, and asks the data manager
 * for more rows whenever the last row is bound. It loads backwards when scroll-back-direction is
 * Descending. At start SetupOrder may set that direction to Ascending when no row is newer than
 * the youngest stored change. Selecting a row either forwards a selection-tap command for its
 * first url sub-item or pushes a detail widget built from one reused child item.
 */
using System;
using System.Collections.Generic;
using Foundation;
using UIKit;
using Pelvedor;
using System.Reflection;
using System.Xml.Linq;
using ZXing.Mobile;

namespace Pelvedor
{
	[Widget("News")]
    class NEWSListController : BaseList<CMSListContent, DWViewHolderCell>
	{
		IViewHolder<object> heightMeasureHolder;
		public String ListTemplate;
		
		ApplicationItem detailChild;
		
		public override void ViewDidLoad ()
		{
			base.ViewDidLoad ();
			DataManager.CachingStrategy = new PersistentCachingStrategy();
		}
		
		protected override void ViewDidStart ()
		{
			base.ViewDidStart ();
			SetupOrder();
		}
		
		internal override void BindCell (CMSListContent item, DWViewHolderCell cell)
		{
			string template = ListTemplate;
			// A cell's holder is built once and then reused, receiving only new values.
			if (cell.Holder == null)
			{
				cell.Holder = ViewHolder.Create(template, null, this.Item, false, cell.ContentView);
			}
			cell.Holder.UpdateValue(item);

			if(Item.DataManager.ContentItems == null) return;
			var lastIndex = Item.DataManager.ContentItems.LastIndexOf(item);
			
			// Only when the bound row's last occurrence is the final content item is more data
			// requested. With 20 items, binding item 19 triggers a load.
			if (lastIndex == Item.DataManager.ContentItems.Count -1)
			{
				if(Item.ContainsKey("scroll-back-direction") && (ComparisonResult)Item.StorageObject.ScrollBackDirection == ComparisonResult.Descending)
					DataManager.LoadMoreDataBackwards();
				else
                    DataManager.LoadMoreData();
			}
		}
		
		internal override void DidSelectRow(CMSListContent item, Foundation.NSIndexPath indexPath)
		{
			// Only the key's presence is checked, not its value.
			if (Item.ContainsKey("isNotSelectable") == false)
			{
				ShowDetailForItem(item, Item.DataManager.ContentItems);
			}
			else
			{
				TableView.DeselectRow(indexPath, true);
			}
		}
		
		internal static void PreInitializeWidget( ApplicationItem instance) 
		{
			try
			{
				// An exception skips the remaining registrations and is swallowed.
				instance.WidgetKeys.Add("allowsSelection", new DelegateProperty<ApplicationItem, bool>((obj, val) => obj.StorageObject.AllowsSelection = val, (obj)=> obj.StorageObject.AllowsSelection));
				instance.WidgetKeys.Add("isNotSelectable", new DelegateProperty<ApplicationItem, bool>((obj, val) => obj.StorageObject.IsNotSelectable = val, (obj)=> obj.StorageObject.IsNotSelectable));
				instance.WidgetKeys.Add("scroll-back-direction", new ImplicitBackingStoreAdapter("ScrollBackDirection"));
			}catch{}
		}
		
		void SetupOrder()
		{
			// With no youngest date the direction is left alone, and an empty string skips both
			// checks and sets Ascending. Otherwise the direction is kept if a row is newer. For an
			// integer date that means a row whose Id parses to a larger integer, so "42" is beaten
			// by Id "43". Failing that, it means any row whose Id sorts after the date as a
			// string.
			if (Item.ContainsKey("scroll-back-direction"))
			{
				string lastItemDate = DataManager.GetYoungestItemChangeDate();
				if(lastItemDate == null){
					return;
				}
				
				if (lastItemDate.Length > 0)
				{
				
					//We'll check if the id is an integer, and if so we'll compare using that.........
					int idOfLastItem;
					if (Int32.TryParse(lastItemDate, out idOfLastItem))
					{	
						var resolver =  ResolveDataSource<List<CMSListContent>, CMSListContent>("Id", GetType().GetProperty("CurrentCollection"));
						var element = DataManager.ContentItems;
						if (MatchesAnyItem(resolver , element, (CMSListContent x) => {
										string id = (string)x.IdAsObject;
										try{
											int idAsInt = Int32.Parse(id);
											return idAsInt > idOfLastItem;
										}catch{
											return false;
										}
										}))
						{
							return;
						}
					}
	
					if (MatchesAnyItem(Application.Configuration.NewsListDataSource, Application.Configuration.StorageObject, (CMSListContent x) => string.Compare(lastItemDate, (string)x.IdAsObject) < 0))
					{
						return;
					}
				}
				
			    Item.StorageObject.ScrollBackDirection =  (int)ComparisonResult.Ascending;
				DataManager.UpdateValues ();
			}
		}

		/// <summary>
		/// The rows of the screen's item.
		/// </summary>
		ApplicationItemDataManager DataManager { get { return Item.DataManager; } }

		/// <summary>
		/// The resolver of a result's rows: the rows the screen's property holds (a row's key
		/// field identifies it), else the result itself.
		/// </summary>
		ResolveDataSource<TResult, TObject> ResolveDataSource<TResult, TObject>(string key, PropertyInfo property)
		{
			// With a non-null property, its value on this screen is used and the result is
			// ignored. The as cast turns anything that is not an IList<TObject> into null.
			return result => (property == null ? result : property.GetValue(this)) as IList<TObject>;
		}

		/// <summary>
		/// Whether any of the rows the resolver gives of the data matches.
		/// </summary>
		static bool MatchesAnyItem<TResult, TObject>(ResolveDataSource<TResult, TObject> resolver, TResult data, Func<TObject, bool> match)
		{
			// Null data, or a resolver giving null rows, yields false.
			var rows = data == null ? null : resolver(data);
			return rows != null && System.Linq.Enumerable.Any(rows, match);
		}

		void ShowDetailForItem(CMSListContent selectedItem, IList<CMSListContent> list)
		{

            if (Item.ContainsKey("SelectionTap")) 
            {
                try
                {
                    // Only a first sub-item of type url is handled. An empty Items list throws,
                    // and the catch silently drops the tap. A null location or target is sent as
                    // an empty attribute.
                    if (selectedItem.Items[0].Type != "url")
                    {
                        return;
                    }

                    var tag = selectedItem.Items[0].Tag;
                    var location = selectedItem.Items[0].Location;
                    var target = selectedItem.Items[0].WebLocation;

                    DisplayChild = true;

                    CommandManager.Instance.HandleCommandsCategory(tag, "selectionTap", selectedItem, new XElement("events", new XAttribute("url", location ?? ""), new XAttribute("target", target ?? "")));  
                }
                catch(Exception)
                {
                    
                }
            }else{
		    if (Item.StorageObject.DetailWidget == null)
		    {
			  return;
		    }
		
		
		    IAMNextPrevious detailWidget;
		    // The detail child is created on the first selection and reused afterwards; on reuse
		    // only its parent widget is reset.
		    if (detailChild == null)
		    {
		        detailChild = ApplicationItem.Create(Item, Item.StorageObject.DetailWidget, Constants.DATASET_CONFIG_TYPE);
		    }
		    else
		    {
		        detailChild.ParentWidget = this;
		    }
		
		    if (Item.ContainsKey("detailSource"))
		    {
                var key = Item.StorageObject.DetailSource as string;
                if (key != null)
                {
                    // The widget key named by DetailSource is copied to the child only for
                    // instantiation and removed again below.
                    detailChild.WidgetKeys[key] = Item.WidgetKeys[key];
                }
            }

            detailChild.DataManager.LoadNextDataLocation = null;
		    detailChild.DataManager.LoadPreviousDataLocation = null;
			ApplicationItem.MakeNotSingleton(detailChild);
			detailChild.Title = selectedItem.Title;
			detailChild.ExplicitDetailItem = selectedItem;

			detailWidget = (IAMNextPrevious)ActivityResults.InstantiateWidget(detailChild);


            if (detailChild.ContainsKey("detailSource"))
            {
                var key = Item.StorageObject.DetailSource as string;
                if (key != null)
                {
                    detailChild.WidgetKeys.Remove(key);
                }
            }
            
            // The load locations are cleared both before and after instantiation, so any values
            // set during instantiation are discarded.
            detailChild.DataManager.LoadNextDataLocation = null;
            detailChild.DataManager.LoadPreviousDataLocation = null;
			(this.ParentViewController?.NavigationController ?? NavigationController).PushViewController((WidgetBase)detailWidget, true);
			// The WidgetLoaded command runs as a queued action; its exceptions are swallowed.
			Application.AddToDilli(() => 
			{
				try{
						CommandManager.Instance.HandleCommandsCategory(detailChild.Widget,"WidgetLoaded",detailChild,null);
					}catch{
					}
			});
			}
		}
    }
}
