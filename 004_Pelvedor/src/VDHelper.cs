using System;
using System.Collections.Generic;
using System.Linq;

namespace Pelvedor
{
	static partial class VDHelper
	{
		[System.Reflection.Obfuscation (Exclude = true)]
		internal static void PreInitializeWidget (ApplicationItem item, Type controllerType, Type detailControllerType, Type playlistControllerType)
		{
		}

		internal static void SetDataSource (ApplicationItem item, ApplicationItem source)
		{
			// Takes the source's data source and copies its Title and Content into the item's
			// theme.
			item.Data.AddDataSource (source.Data.DataSource);
			item.ThemeValues.SetValue ("Title", source.ThemeValues.Get ("Title"));
			item.ThemeValues.SetValue ("Content", source.ThemeValues.Get ("Content"));
		}

		internal static void CopyProperties (ApplicationItem dest, ApplicationItem source, bool @override, params string[] properties)
		{
			foreach (string property in properties) {
				if (@override || dest.Get (property) == null) 
					dest.Set (property, source.Get (property));
			}
		}

		/// <summary>
		/// Updates the child.
		/// </summary>
		/// <param name="child">Child.</param>
		/// <param name="datasource">Datasource.</param>
		/// <param name="parent">Parent.</param>
		internal static void UpdateChild (ApplicationItem child, ApplicationItem datasource, ApplicationItem parent)
		{
			// update the child item with all infomation that is requierd to show the detail
			child.Get ("Title", parent.Get ("Title"));
			child.Data.AddDataSource (datasource.Data.DataSource);
			child.Set ("Author", datasource.Get ("Author"));
			child.Set ("RatingPercentage", datasource.Get ("RatingPercentage"));
			child.Set ("Views", datasource.Get ("Views"));
			child.Set ("Likes", datasource.Get ("Likes"));
			child.Set ("DisLikes", datasource.Get ("DisLikes"));
			child.ThemeValues.SetValue ("Content", datasource.ThemeValues.Get ("Content") ?? datasource.ThemeValues.Get ("Description"));
			child.ThemeValues.SetValue ("PreviewImage", datasource.ThemeValues.Get ("PreviewImage"));
			child.ThemeValues.SetValue ("Image", datasource.ThemeValues.Get ("Image"));
			child.MCD = datasource.MCD;

			// The same datasource instance is added to every playlist item. Its MCD is cleared
			// after the child has already copied it.
			child.FindAppItems ("PlayList").ForEach (i => {
				datasource.Data.AddDataSource (i.ApplicationItemId, ClaimType.PlayList);
				datasource.MCD = null;
				i.Add (datasource);
			});

			child.FindAppItems ("PlayListItem").ForEach (i => {
				datasource.Data.AddDataSource (i.ApplicationItemId, ClaimType.PlayListItem);
				datasource.MCD = null;
				i.Add (datasource);
			});
		}

		internal static void UpdateChild (ApplicationItem child, IVideo video, List<IVideo> data)
		{
			// update the child item with all infomation that is requierd to show the detail
			child.Data.AddAppItem (child.FindParent<IDataSource> (i => i.Data.DataSource != null));

			// Only entries that are AMVideo are kept; other IVideo kinds are dropped from the
			// list.
			List<ApplicationItem> li = data.Select (v => v as AMVideo).Where (v => v != null).Select (v => v.ApplicationItem).ToList ();
			child.Data.AddAppItems (li);
			child.datasource = null;
		}

		/// <summary>
		/// Updates the child.
		/// </summary>
		/// <param name="child">Child.</param>
		/// <param name="parent">Parent.</param>
		/// <param name="playList">Play list.</param>
		internal static void UpdateChild (ApplicationItem child, ApplicationItem parent, IPlayList playList)
		{
			// we may need to reset the previous data
			child.DataSource = null;

			// we are making a lookup so we need the young dataconnector
			child.Data.AddDataSource (playList, ClaimType.DetailDataSource);

			// if the playlist item was not initialized from the vimeo web api, this is our last attemp to get some data
			playList.FillWithHtmlScraper ();

			// update the theme based on the playlist
			VDHelper.UpdateTheme (child, playList);

			// copy the playlist to the detail 
			child.Data.AddAppItem (parent);
		}


		/// <summary>
		/// Shows the playlist's title, description and image on the item's theme.
		/// </summary>
		internal static void UpdateTheme (ApplicationItem item, IPlayList playList)
		{
			item.ThemeValues.SetValue ("Title", playList.Title);
			item.ThemeValues.SetValue ("Content", playList.Description);
			item.ThemeValues.SetValue ("Image", playList.Image);
		}

		/// <summary>
		/// Reads what a playlist screen shows: the item holding the playlist (the item's data source
		/// item, else the item itself), its playlist and the item its rows open (its PlayListItem,
		/// else a new item under it).
		/// </summary>
		internal static void ReadDetailArguments (ApplicationItem item, out ApplicationItem child, out ApplicationItem datasource, out IPlayList playList)
		{
			datasource = item.GetDataSourceObject () as ApplicationItem ?? item;
			playList = datasource.Data.DataSource as IPlayList ?? datasource.GetDataSourceObject () as IPlayList;
			child = datasource.FindAppItems ("PlayListItem").FirstOrDefault () ?? new ApplicationItem (datasource);
		}

		/// <param name="item">Item.</param>
		/// <param name="video">Video.</param>
		/// <param name="videos">Videos.</param>
		internal static void ReadDetailArguments (ApplicationItem item, out IVideo video, out List<IVideo> videos)
		{
			// reads the collections
      object source = item.GetDataSourceObject ();
			ApplicationItem detail = source as ApplicationItem;
			if (detail != null) {
				List<ApplicationItem> appItems = detail.Data.collection;
				// Videos come from the data sources of the detail's app items. Items whose data
				// source is not an IVideo are skipped.
				videos = appItems.Select (a => a.datasource as IVideo).Where (v => v != null).ToList ();
				video = item.datasource as IVideo;
				return;
			} 
      else
      {
				// An unknown source type gives an empty list, never null.
				videos = source as List<IVideo> ?? new List<IVideo> ();
				video = item.datasource as IVideo;
			}
		}

		/// <summary>
		/// Wraps around at the end. When the current video is not in the list, FindIndex gives -1,
		/// so the first video is played.
		/// </summary>
		internal static void Next (IVideo current, List<IVideo> videos, Action<IVideo> a)
		{
			int index = videos.FindIndex (v => v.ApplicationItemId == current.ApplicationItemId);
			if (++index >= videos.Count)
				index = 0;
			a (videos [index]);
		}

		/// <summary>
		/// Wraps to the last video. When the current video is missing, -1 becomes -2 and videos[-2]
		/// throws.
		/// </summary>
		internal static void Previous (IVideo current, List<IVideo> videos, Action<IVideo> a)
		{
			int index = videos.FindIndex (v => v.ApplicationItemId == current.ApplicationItemId);
			if (--index < 0)
				index = videos.Count - 1;
			a (videos [index]);
		}
	}
}
