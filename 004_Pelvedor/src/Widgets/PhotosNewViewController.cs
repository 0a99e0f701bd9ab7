/*
 * A photo grid list of content items shown in DWPhotoCell rows. Each cell gets an image button
 * sized for the column count. It listens to its source's update events only while visible.
 * Selecting a Page either opens the page or, for a locked page, shows an LCUnlockController first.
 */
using System;
using System.Drawing;
using UIKit;
using Foundation;
using Pelvedor.Widgets.DataList;
using CoreGraphics;
using ObjCRuntime;
using Pelvedor.StaticResources;
using App = Pelvedor.AppDelegate;

namespace Pelvedor.Widgets
{
	internal class PhotosNewViewController : BaseList<CMSListContent, DWPhotoCell>
	{
		const float HEADER_PADDING = 8;
		private UIView containerView;
		public int Columns { get; private set; }
		private UIImage DefaultImage;


		public override void ViewDidLoad()
		{
			DefaultImage = new UIImage();
			base.ViewDidLoad();
		}

		public override void ViewWillAppear(bool animated)
		{
			// Subscribing here and unsubscribing in ViewWillDisappear keep exactly one pair of
			// handlers while the list is on screen.
			this.source.UpdateCompleted += SetupWithItems;
			this.source.UpdateFailed += InternalHandleDataSourceUpdateFailed;
			base.ViewWillAppear(animated);
		}

		public override void ViewWillDisappear(bool animated)
		{
			this.source.UpdateCompleted -= SetupWithItems;
			this.source.UpdateFailed -= InternalHandleDataSourceUpdateFailed;
			base.ViewWillDisappear(animated);
		}

		void InternalHandleDataSourceUpdateFailed(object sender, EventArgs e)
		{
			// The exception is null when the failure arguments are not
			// UnhandledExceptionEventArgs.
			var ex = (e as UnhandledExceptionEventArgs)?.ExceptionObject as Exception;
			HandleUpdateFailed(ex);
		}

		internal override void DidSelectRow(CMSListContent item, NSIndexPath indexPath)
		{
			base.DidSelectRow(item, indexPath);

			if (item is Page)
			{
				var page = item as Page;

				if (page.ContentLock != null)
				{
					// Order matters: the lock is set before the controller's views are built, the
					// page's item is taken, the views are built, and the screen is shown. Earlier
					// input is cleared last.
					var unlockController = new LCUnlockController()
					{
						AMContentLock = page.ContentLock
					};

					unlockController.InitializeWithOwner(page);
					unlockController.ExecuteCommands();
					App.Instance.Navigator.Set (unlockController);
					unlockController.Reset();
				}
				else
				{
					this.NavigationController.PushViewController(PageActivationHelper.GetPageViewController(page, Channel), true);
				}
			}
		}

		internal override void DrawCell(CMSListContent item, UITableViewCell cell, NSIndexPath indexPath)
		{
			var photoCell = (DWPhotoCell)cell;
			var newView = new DWImageButton().AddTo(cell.ContentView);
			newView.ConstrainWidthToWidth(cell);
			newView.Padding = new DWPadding (2, 2, 2, 2);

			Func<CMSListContent, string> imgSource = (_item) => {
				if (_item is CMSListContent) {
					return _item.LargestImage;
				} else if (_item is Page) {
					return ((Page)_item).Image;
				}

				return null;
			};

			newView.Bind(x => x.ImageSource, item, imgSource);
			newView.Bind(x => x.ImageSource, () => DefaultImage);

			// Each button is a square of floor(width / Columns) less 4 points. Example: 320 wide
			// with 3 columns gives floor(106.67) − 4 = 102. The size is applied now and again on
			// every width change.
			Action bindSize = () => {
				nfloat imageMargin = 4;
				newView.Size = new SizeF((float)(NMath.Floor(this.TableView.Bounds.Size.Width / Columns) - imageMargin),
					(float)(NMath.Floor(this.TableView.Bounds.Size.Width / Columns) - imageMargin));
			};
			bindSize();
			this.DidChangeWidth += bindSize;

			// Hands the new button to the cell, which removes the previous one.
			photoCell.DWImageButton = newView;
		}
	}
}
