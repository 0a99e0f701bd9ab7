/*
 * Shows the device's Twitter accounts as a table of usernames under a drawn header and passes the
 * selected row's account to onAccountPickCompleted. Setup runs once from ViewDidLoad: it builds
 * the header, fills DataSource (from dataset, else from the shared account store) and only then
 * lets RebindData bind the rows, after which DrawCell styles each row and marks the last one.
 */
using System;
using System.Collections.Generic;

using Foundation;
using UIKit;
using Accounts;
using Pelvedor.New;
using CoreGraphics;
using Twitter;

namespace Pelvedor
{
	class AccountPickerViewController : BaseList<ACAccount, DWSingleListItem>
	{
		private List<ACAccount> dataset;
		private Action<ACAccount> onAccountPickCompleted;

		private UIView headerView;
		private DWImageView bom;

		public override void ViewDidLoad ()
		{
			base.ViewDidLoad ();

			this.Setup ();
		}

		private void Setup()
		{
			this.Title = this.TranslateText(TextKeys.PICKAUTHORIZEDTWITTER);

			base.CellNibName = ConfigMappingHelper.getWidth(768) > 1024 ? StaticNibNames.DETAIL_LIST_ITEM : StaticNibNames.DETAIL_LIST_ITEM_IPAD;

			// The header is as wide as the view, but its subviews sit at fixed points laid out for
			// a 320-point width.
			this.headerView = new UIView (new CGRect (0, 0, this.View.Frame.Width, AccountSelectionCell.HEADER_HEIGHT));
			this.headerView.Add<UIImageView> (new CGRect (64, 285.5f, 193, 79), StaticImages.twitterLogoImage);
			var line = this.headerView.Add<DWImageView> (new CGRect (0, 306f, 320, 2), StaticImages.accountlijn);
			line.BackgroundColor = new UIColor (1, 0, 1, 1);
			this.bom = this.headerView.Add<DWImageView> (new CGRect (0, 170, 320, 74.5f), StaticImages.accountbom);
			this.headerView.Add<UILabel> (new CGRect (30, 130, 297, 40), TranslateText (TextKeys.CHOOSEACCOUNT), color: UIColor.White, alignment: UITextAlignment.Center, font: UIFont.BoldSystemFontOfSize (20));

			this.TableView.TableHeaderView = headerView;

			//binding table items
			DataSource = this.dataset;
			// Only a null DataSource is filled from the store, and this must run before RebindData
			// so the table binds the filled list.
			SetAccountsIfNeeded ();
			RebindData ();
		}
			
		internal override void DrawCell (ACAccount item, UITableViewCell cell, NSIndexPath indexPath)
		{
			var cellValue = item.Username;

			var castedCell = (DWSingleListItem)cell;
			castedCell.Set (new DWSingleListItem.CellData{ mainLbl = cellValue, Selected = false });

			// Rows are matched to the last item by Identifier, so only the final row swaps its
			// separator for a white line.
			if (item.Identifier == this.DataSource [DataSource.Count - 1].Identifier) 
			{
				castedCell.Hideline ();
				castedCell.ShowWhiteLine ();
			}
		}

		internal override void DidSelectRow (ACAccount item, NSIndexPath indexPath)
		{
			//no matter what happens, we can change pages
			this.onAccountPickCompleted (item);
		}

		private void bon() {
			
		}

		/// <summary>
		/// With no accounts given, lists the device's Twitter accounts (none unless the device holds one).
		/// </summary>
		private void SetAccountsIfNeeded ()
		{
			if (DataSource != null)
				return;
			var store = SocialManager.AccountStore;
			DataSource = new List<ACAccount> (store.FindAccounts (store.FindAccountType (ACAccountType.Twitter)));
		}
	}
}
