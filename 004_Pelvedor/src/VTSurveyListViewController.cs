/*
 * Lists the open surveys, each row showing a title, a description and an optional image. The list
 * is fetched by a PIN: the demo code from settings in vote-PIN demo mode, otherwise the item's
 * "PIN" content value. Selecting a row opens the menu item's route with the survey as its data.
 * When there is no route, Item is put first among the item's children and the item is reopened in
 * this view.
 */
using System;
using UIKit;

using Foundation;
using CoreGraphics;
using System.Reflection;

using Pelvedor.New;
using Valvonix.Signature.Touch;

namespace Pelvedor
{
    [Widget("Voting")]
    [Foundation.PreserveAttribute(AllMembers=true)]
    class VTSurveyListViewController : BaseList<VTSurvey, Pelvedor.New.DWDoubleListItemWithImage>
    {
		ApplicationItem child;

        #region UIViewController
        public override void ViewDidLoad()
        {
			base.ViewDidLoad();

            DataSource = new ListDataSource<VTSurvey>(this, s => s.ListTitle, s => s.ListDescription) {
                DataFetch = l => {
                    // Demo mode replaces the item's own PIN with the code stored in settings.
                    if (SettingsProvider.IsVotePinDemoMode())
                    {
                        return Widget.Instance.VT.GetOpenSurveys(SettingsProvider.GetVotePinDemoCode());
                    }
                    return Widget.Instance.VT.GetOpenSurveys(applicationItem.Content["PIN"]);                    
                }
            };
        }


        internal override void DrawCell (VTSurvey item, UITableViewCell cell, NSIndexPath indexPath)
        {
            var cell2 = cell as DWDoubleListItemWithImage;

            var vt = item.DynamicObject as VTSurvey;
			var row = indexPath.Row;
			// The row index is kept on the cell so the image callback can discard late results.
			// For example, a cell drawn for row 2 and reused for row 7 before its image arrives
			// has Tag 7, so the row-2 image is dropped.
			cell2.Tag = row;
			if (vt.Image != null) {
                var imageView = cell2.ImageView;
                vt.Image.ToUIImage((image) => {
                    if (image != null && cell2.Tag == row)
                    {
					    imageView.Image = image;}
				});
            }
				else 
					cell2.ImageView.Image = null;

        }

        internal override void DidSelectRow (VTSurvey item, NSIndexPath indexPath)
        {
            // The route is kept in the child field and receives the selected survey as its Data.
            this.child = Item.MenuItem.Route;
            if (child != null)
            {
                child.Data = item;
                Renderer.OpenIn(child, this);
            } else {
                applicationItem.Children.Insert (0, Item);
                Renderer.OpenInThisView(applicationItem, this);
            }
        }

		#endregion

		[System.Reflection.Obfuscation(Exclude = true)]
		public static void PreInitializeWidget(ApplicationItem item)
		{
			// Makes this class the controller created for the given item.
			item.ControllerType = typeof(VTSurveyListViewController);
		}
	}
}
