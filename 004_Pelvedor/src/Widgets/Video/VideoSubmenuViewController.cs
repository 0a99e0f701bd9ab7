/*
 * A video submenu registered as "VideoNew" that lists the application items linked to a video CMS
 * list. ViewDidLoad takes the CMS list that PreInitializeWidget stored under ContentId, adds a
 * description header in the current language, and starts LoadData. LoadData fetches the list when
 * none was stored and builds ItemsSource, grouped by CustomProps, off the UI thread while a
 * spinner shows. DrawCell sizes a row by its position in its section and finds a preview image in
 * the CMS data. DidSelectRow pushes a widget controller with the video URL taken from the matching
 * CMS entry.
 */
using System;
using UIKit;
using System.Linq;
using System.Collections.Generic;
using System.Threading.Tasks;
using Pelvedor.New;
using Foundation;
using CoreGraphics;
using AVFoundation;

namespace Pelvedor.Widgets.Video
{
    [Widget("VideoNew")]
    class VideoSubmenuViewController : BaseList<ApplicationItem, DWSingleListItemWithImage>
    {
        CMSList cmsList;

        #region Overrides

        public override void ViewDidLoad()
        {
            base.ViewDidLoad();

            // The fallback is null, which makes LoadData fetch the list itself.
            cmsList = SaveController.GetObject<CMSList>(Item.ContentId, default(CMSList));

            // The Dutch text is used when the theme language is NL, and the English text
            // otherwise.
            var descriptionText = Theme.Language == Language.NL ? "Selecteer een video" : "Please select a video";
            header = U.CreateWidgetDescriptionLabel(descriptionText);
            descriptionHeaderView.AddSubview(header);

            LoadData();
        }

          
         internal override void DidSelectRow(ApplicationItem item, NSIndexPath indexPath)
        {
            // Items with non-empty CustomProps do nothing when tapped.
            if (!String.IsNullOrEmpty(item.CustomProps))
            {
                return;
            }

            var parameters = new Dictionary<string, string>();
            parameters.Add("dataKey", "Video");

            if (item.Content != null && item.Content.Data.ContainsKey("Caption"))
            {
                // Caption is checked in Data but read through the indexer. The as cast gives null
                // when the value is not a string.
                parameters.Add("title", item.Content[(int)ApplicationItemProperties.Caption] as string);
            }
            if (item.Content != null && item.Content.Data.ContainsKey("BackgroundColor"))
            {
                parameters.Add("BackgroundColor", item.BackgroundColor);
            }
          
            // Single throws unless exactly one CMS entry has an Id equal to the item's LinkId, and
            // that entry must also have a "Video" key.
            var url = cmsList.Content.Single(content => content.Id == item.LinkId).Data["Video"].ToString();
            parameters.Add("url", url);

           
            // "New" is added unless this controller implements IEditableGrid.
            if (!(this is IEditableGrid))
            {
                parameters.Add("New", "");
            }
                    
            U.PushWidgetController(NavigationController, item, parameters);
        }

        /// <summary>
        /// The spinner is centered in the view. The list is fetched inside Task.Run, and the
        /// ItemsSource assignment is passed to BGThread. After the await, execution returns to the
        /// calling context, where the spinner is removed.
        /// </summary>
        async void LoadData()
        {
            var activityIndicator = new UIActivityIndicatorView(UIActivityIndicatorViewStyle.Gray);
            activityIndicator.Center = View.Center;
         
            View.AddSubview(activityIndicator);
            activityIndicator.StartAnimating();

            await Task.Run(() =>
             {
                 if (cmsList == null)
                 {
                     cmsList = DataManager.Instance.GetCMSList(Item);
                 }
                 BGThread(() => ItemsSource = GetSuitableApplicationItems(Item, cmsList.Content).GroupItems(ItemGroupSource.CustomProps));
             });
            
            activityIndicator.RemoveFromSuperview();
        }
        #endregion

      

        internal override void DrawCell(ApplicationItem item, UITableViewCell cell, NSIndexPath indexPath)
        {
            base.DrawCell(item, cell, indexPath);

           // The first item of each section gets the full widget size, and the rest get half the
           // width. For example, a width of 360 gives 180-wide rows.
           var src = ItemsSource as List<IGrouping<string, ApplicationItem>>;
            var group = src[(int)indexPath.Section];
            var twoCellSetup = group.ElementAt(0) != item;
            var halfSize = new CGSize(widgetSize.Width / 2, widgetSize.Height);
            var czTemplate = new DWSingleListItemWithImage(item, twoCellSetup ? halfSize : widgetSize);

            // Without an item image, the CMS entry's values are scanned in dictionary order. The
            // first PreviewImage that has a Url wins, while a PreviewImage without a Url skips
            // that value. Otherwise a Thumbnail string is used.
            if (String.IsNullOrEmpty(item.Image))
            {
                var cmsListItem = cmsList.Content.Single(content => content.Id == item.LinkId);
                foreach (var cmsContentKey in cmsListItem.Data.Keys)
                {
                    Dictionary<string, object> dict = null;
                    try
                    {
                        dict = cmsListItem.Data[cmsContentKey] as Dictionary<string, object>;
                    }
                    catch (Exception ex)
                    {
                        System.Diagnostics.Debug.WriteLine("VideoSubmenu exception");
                    }

                    if (dict == null)
                    {
                        continue;
                    }
                    
                    //first look for the attribute containing the preview image for the video
                    if (dict.ContainsKey("PreviewImage"))
                    {
                        var imgKey = (Dictionary<string, object>) dict["PreviewImage"];
                        if (imgKey.ContainsKey("Url"))
                        {
                            czTemplate.DWImageView.SetImage((string) imgKey["Url"]);
                            break;
                        }

                        continue;
                    }


                    //if no preview image available, than look for the first image containing a thumbnail
                    if (dict.ContainsKey("Thumbnail"))
                    {
                        czTemplate.DWImageView.SetImage((string) dict["Thumbnail"]);
                        break;
                    }
                }
            }

            
            // The image area gets a light, slightly translucent background: white level 0.9 at
            // alpha 0.8.
            czTemplate.DWImageView.BackgroundColor = UIColor.FromWhiteAlpha(0.9f, 0.8f);

            // Additional info is shown unless WidgetType is 90 or the current page is a VideoList
            // or a VideoDetailViewController.
            czTemplate.ShowAdditionalInfo = Item.WidgetType != 90 &&
                                            (ThemeColoredNavigationController.CurrentPageType != typeof(VideoList)
                                             && ThemeColoredNavigationController.CurrentPageType != typeof(VideoDetailViewController));

            cell.ContentView.AddSubview(czTemplate);
            var lj = new UITapGestureRecognizer(() => DidSelectRow(item, indexPath));
            cell.AddGestureRecognizer(lj);

        }

        /// <summary>
        /// The CMS list stored here under ContentId is what ViewDidLoad reads back. A non-boolean
        /// hideFilters text makes Convert.ToBoolean throw.
        /// </summary>
        public static new void PreInitializeWidget(ApplicationItem item)
        {
            SaveController.SetPreset(item.ContentId, DataManager.Instance.GetCMSList(item));

            Dictionary<string, string> parameters = item.GetParameters();
            var source = item.ContentId;

            string hideFilters;
            if (parameters.TryGetValue("hideFilters", out hideFilters))
            {
                SaveController.SetPreset(source + "hideFilters", new HideFilterSettings(Convert.ToBoolean(hideFilters)));
            }
        }
    }
}
