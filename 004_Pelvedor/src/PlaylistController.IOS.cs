/*
 * Lists the entries of one playlist. A tap loads the chosen entry into a detail item and shows it.
 * ViewDidLoad reads the detail item and playlist through VDHelper.ReadDetailArguments and gives
 * the base list a resolver. DrawCell picks how a cell is built from the current theme.
 * DidSelectRow fills the detail item and opens it.
 */
using System;
using System.Collections.Generic;
using UIKit;
using Foundation;
using CoreGraphics;

namespace Pelvedor
{
	class PlaylistViewController : BaseList<IPlayList, VideoPlayListCell>
	{
		/// <summary>
		/// Set once in ViewDidLoad. Every row selection reuses it.
		/// </summary>
		ApplicationItem child;

		public override void ViewDidLoad ()
		{
			ApplicationItem datasource;
			IPlayList playList;
			VDHelper.ReadDetailArguments (item, out child, out datasource, out playList);

			// Runs only when the list asks for data. A missing playlist gives an empty list
			// instead of a null.
			Func<List<IPlayList>> resolver = () => {
				return playList != null ? playList.PlayListItems : new List<IPlayList> ();
			};

			SetDataSource (resolver, ResolveDataSource);

			base.ViewDidLoad ();
		}

		internal override void DrawCell (IPlayList item, UITableViewCell cell, NSIndexPath indexPath)
		{
			Func<NSIndexPath, UITableView, VideoPlayListCell> dequeueCell = null;
			// The Brood theme makes the cell clear and puts a contrasting background view behind
			// it. It also builds cells with the theme's default content view.
			if (Theme.CurrentTheme == Theme.Brood) {
				cell.BackgroundColor = UIColor.Clear;
				cell.BackgroundView = new UIView () { BackgroundColor = Theme.ContrastingCellColor};
				dequeueCell = (i, t) => new VideoPlayListCell (item, i, t, "VideoPlayListCell", Theme.GetDefaultCellContentView ());
			} else
				dequeueCell = (i, t) => new VideoPlayListCell (item, i, t);

			base.DrawCell (item, cell, indexPath, dequeueCell);
		}

		internal override void DidSelectRow (IPlayList item, NSIndexPath indexPath)
		{
			// Takes the row's item from appCollection by row number, so that collection must line
			// up with the displayed rows.
			VDHelper.UpdateChild (child, appCollection [(int)indexPath.Row], item);

			// With no scene widget controller, the detail is shown directly. Otherwise the scene
			// pops back to the child and the detail controller selects the entry.
			if (Scene == null || Scene.WidgetController == null)
				ShowDetailController (child);
			else {
				Scene.WidgetController.PopToWidget (child); 
				var c = DetailController;
				c.WidgetController.SelectItem (item, Pelvedor.DetailController.IsRewind);
			}
		}
	}
}
