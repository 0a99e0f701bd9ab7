/*
 * Shows received push messages as a themed list whose rows are the connector's data items.
 * SetupDatasource copies the data items into CmsListObjects and wraps them in a
 * ManagedTableSource. DrawCell then fills each reused cell: row 0 is a load-more row, and every
 * other row shows the title, a stripped description with like and comment counts, and an image. On
 * every tenth row it also starts a background download of the images for the next batch.
 */
using System;
using System.Drawing;
using System.Linq;
using Foundation;
using UIKit;
using CoreGraphics;
using Pelvedor.New;

namespace Pelvedor
{
	[Widget("Pushberichten")]
	class PushBerichtenViewController : BaseList<CMSListContent, DWDoubleListItemWithImage>
	{
		/// <summary>
		/// This list answers false here in every case.
		/// </summary>
		public override bool CanBeMaster
		{
			get { return false; }
		}

		public override void ViewDidLoad()
		{
			base.ViewDidLoad();
		}

		/// <summary>
		/// The received messages (the connector's rows) become the list's rows.
		/// </summary>
		protected override void SetupDatasource()
		{
			// Cast throws if any data item is not a CMSListContent; ToList makes a new list, which
			// DrawCell indexes by row.
			CmsListObjects = DatasourceItems.Cast<CMSListContent>().ToList();
			Datasource = new ManagedTableSource(CmsListObjects, "Pushbericht");
		}

		internal override void DrawCell(CMSListContent item, UITableViewCell cell, NSIndexPath indexPath)
		{
			// The cast relies on the table being set up with DWDoubleListItemWithImage cells.
			var itemramp = (DWDoubleListItemWithImage)cell;
			var rowIndex = (int)indexPath.Row;	

			// The three tags are assigned before ApplyTheme runs, so the theme is applied with
			// them in place.
			itemramp.LeftTAG = "leftLabel-thema-block";
			itemramp.RightTAG = "rightLabel-thema-block";
			itemramp.ImageTAG = "cover-illustration";
			
			itemramp.ApplyTheme();
			
			// Only the first row is the load-more row; the remaining rows are indexed straight
			// into CmsListObjects.
			bool shouldLoadMore = (rowIndex == 0);

			if (shouldLoadMore)
			{
				// End is given the current number of rows before the load-more row is filled.
				End(CmsListObjects.Count);

				itemramp.Title.Text = "laden_meer".AMLocalized();

				// When the subtitle is empty or whitespace, the item's sort date text is shown
				// instead.
				itemramp.Subtitle.Text = string.IsNullOrWhiteSpace (item.Subtitle) ? item.SortDate.ToString () : item.Subtitle;
				return;
			}

			// firstfetch is the batch size of 10 used below for image prefetching; count is set
			// just before the prefetch check.
			int count, firstfetch = 10;

			CMSListContent listContent = CmsListObjects[rowIndex];

			itemramp.Title.Text = listContent.Title;

			// Show likes and comments count if available
			string description = listContent.Description.SafeStripHtml();

			// Counts are added only when at least one of them is above zero; an empty description
			// is replaced rather than extended.
			if (listContent.Likes > 0 || listContent.Comments > 0)
				description = string.IsNullOrWhiteSpace(description) 
					? $"Vinden ik leuk: {listContent.Likes}, reacties: {listContent.Comments}" 
					: $"{description}\nVinden ik leuk:{listContent.Likes}, reacties:{listContent.Comments}";

			// Line spacing of 1.15 is applied through an attributed string.
			itemramp.Subtitle.AttributedText = description.LineSpacingAttributedString(1.15F);
			itemramp.Subtitle.Font = itemramp.Subtitle.Font = ThemeContext.Current.GetFontOrDefault(ThemeSelectorKeySet.DescriptionCell, ApplyFontContext.SmallSemiBold);

			itemramp.Image.LoadForWidget(listContent.ImageUrl);

			// Fetch all first fetch articles
			count = ((rowIndex + 1) % firstfetch == 0) ? firstfetch : (rowIndex + firstfetch) % firstfetch;

			// count comes out as 10 when (row + 1) is a multiple of 10, else (row + 10) % 10; for
			// example, row 9 gives 10 and row 13 gives 3. A prefetch starts only on rows 9, 19, 29
			// and so on, not on the last row, and only while currentImageFetcherPage is below row
			// + 1. GetRange takes up to count rows after this one, clipped to the end: with 25
			// rows and row 19 it starts at 20 and takes Min(10, 5) = 5.
			if (((rowIndex + 1) % firstfetch == 0) && currentImageFetcherPage < rowIndex + 1 && rowIndex != CmsListObjects.Count - 1)
			{
				var newRange = CmsListObjects.GetRange (rowIndex + 1, Math.Min (count, CmsListObjects.Count - rowIndex - 1));
				// The image urls of that range are passed with 150 and the row index, and the
				// completion delegate does nothing.
				imageLoader.DownloadInBackground(newRange, obj => ((CMSListContent)obj).ImageUrl, 150, rowIndex, delegate {});
			}
		}
	}
}
