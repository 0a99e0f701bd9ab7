/*
 * A photo list that is filled from the CMS list of its Item, with the rows grouped using
 * ItemGroupSource.None. Each row is drawn as a DWDoubleListItemWithImageAndShadow whose date shows
 * only when the showDate parameter parses as true. Tapping a row runs the callback and then opens
 * SinglePhotoDetailViewController for the row's URL.
 */
using System;
using System.Linq;
using Foundation;
using UIKit;
using CoreGraphics;
using Pelvedor.New;

namespace Pelvedor.Widgets.Photos
{
    class PhotoListViewController : BaseList<CMSListContent, DWDoubleListItemWithImageAndShadow>
    {
        bool showDate;

        public override void ViewDidLoad()
        {
            base.ViewDidLoad();
            SetupDataSource();
        }

        private void SetupDataSource()
        {
            var parameters = Item.GetParameters();
            ItemsSource = DataManager.Instance.GetCMSList(Item).Content.GroupItems(ItemGroupSource.None);

            // A null source shows the background view, but showDate is still read below.
            if (ItemsSource == null)
            {
                ShowBackgroundView();
            }

            if (parameters.ContainsKey("showDate"))
            {
                // TryParse accepts only true or false in any letter case. Other text falls back to
                // false, and so does a missing key.
                if (!Boolean.TryParse(parameters["showDate"], out showDate))
                {
                    System.Diagnostics.Debug.WriteLine("Couldn't read showDate from parameters, default false.");
                    showDate = false;
                }
            }
            else
            {
                showDate = false;
            }
        }

        internal override void DrawCell(CMSListContent item, UITableViewCell cell, NSIndexPath indexPath)
        {
            base.DrawCell(item, cell, indexPath);

            // The row height is four fifths of the widget height minus 44. For example, 300 gives
            // 240 - 44 = 196. The last argument is 50 when the item has DatafieldInformatie, and 0
            // otherwise.
            DWDoubleListItemWithImageAndShadow czTemplate = new DWDoubleListItemWithImageAndShadow(item,
                new CGSize((float)widgetSize.Width, 4 * ((float)widgetSize.Height / 5) - 44), item.Data.ContainsKey(ElementKeys.DatafieldInformatie) ? 50 : 0);

            czTemplate.ShowAdditionalInfo = false;

            czTemplate.HideDate = !showDate;
            cell.ContentView.AddSubview(czTemplate);

            var lj = new UITapGestureRecognizer(() => DidSelectRow(item, indexPath));
            cell.AddGestureRecognizer(lj);
            TrackView(item, cell.ContentView);
        }

        internal override void DidSelectRow(CMSListContent item, NSIndexPath indexPath)
        {
            // A missing URL becomes an empty string. In that case the callback still runs, but no
            // detail view is pushed.
            var url = item.Data.ContainsKey(ElementKeys.DatafieldUrl) ? item.Data[ElementKeys.DatafieldUrl].ToString() : "";

            HandleCallback(item);

            if (String.IsNullOrEmpty(url))
                return;

            var pvc = new SinglePhotoDetailViewController(url);

            // The title is the caption with its HTML tags stripped. It is empty when the caption
            // is missing, null or empty.
            pvc.Title = !item.Data.ContainsKey("caption") || string.IsNullOrEmpty(item.Data["caption"]?.ToString())
                        ? ""
                        : U.StripHTMLTags(item.Data["caption"].ToString());


            pvc.detailsDict = null;
  
            NavigationController.PushViewController(pvc, true);
        }
    }
}
