/*
 * Lists music items as a data list. Tapping a row plays the matching backend track in the shared
 * player instead of opening the row. PreInitializeWidget registers the SoundCloud controller when
 * the item's Datasource is soundcloud. After the view loads, the list is initialized again before
 * a soft login and the table is reloaded after logout.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pelvedor.DataModel;
using Pelvedor.Services;
using Pelvedor.Widgets.Music;
using Pelvedor.Widgets.ListPage;
using Foundation;
using Newtonsoft.Json.Linq;
using System.Reflection;

namespace Pelvedor.Widgets.Music
{
	[Preserve (AllMembers = true)]
	[Widget("Muziek")]
	[PelvedorID("972C102E-FBD6-E111-BE16-00155D130A1E")]
	class MusicController : DLController
	{
		#region Constants

		internal const string SortFieldProperty = "SortField";
		internal const string DataSourceProperty = "datasource";

		#endregion

		#region Public Methods

		public MusicController(nint ptr) : base (ptr)
		{}

        public override void ViewDidLoad()
        {
            base.ViewDidLoad();

            ApplicationUserService.BeforeSoftLogin += (sender, e) => Initialize();
            ApplicationUserService.AfterLogout += (sender, e) => this.ListView.TableView.ReloadData();
        }

		public MusicController() : base ()
		{}

		#endregion

	    protected virtual void SetupSorting()
		{
			if (this.ApplicationItem.SortField != null)
			{
				if (this.ListView != null)
				{
					var items = (this.ApplicationItem.Children ?? new List<ApplicationItem>()).ToArray();
					if (!items.Any(i => i.Name == "SortButton"))
					{
						var item = new ApplicationItem("SortButton");
						item.SortField = this.ApplicationItem.SortField;
						this.ApplicationItem.AddIfNotExists(item);
					}
				}
			}
		}

		#region Protected Methods

		protected override void HandleResult(IList<CMSListContent> result)
		{
			base.HandleResult(result);
			var list = result as FilteredListContent<CMSListContent>;
			if (list != null)
			{
				// Filtered results get the current filter set again after the base has handled
				// them; other lists pass through unchanged.
				list.CurrentFilter = this.currentFilter;
			}
		}

		#endregion //Protected Methods

		#region Private Methods

		private static void SetupSoundCloudDataSource(ApplicationItem applicationItem)
		{
		    // Makes SoundCloudWidgetController one of the controllers the storyboard knows.
		    UIStoryboard.AllControllers.Add(typeof(SoundCloudWidgetController));
		}

		#endregion //Private Methods

		#region Events
		[ObfuscationAttribute(Exclude=true)]
		public static void PreInitializeWidget(ApplicationItem applicationItem)
		{
			if(applicationItem.HasSetting("Datasource", "soundcloud"))
			{
			    SetupSoundCloudDataSource(applicationItem);
			}
		}
		#endregion //Events

		#region Playing

		/// <summary>
		/// A track of the backend plays in the shared player, which shows; another row opens as in
		/// any data list.
		/// </summary>
		protected override void HandleItemSelected(CMSListContent selectedItem)
		{
			// A null row gives no id and goes straight to the base handler.
			var id = selectedItem == null ? null : Convert.ToString(selectedItem["Id"]);
			var list = ApplicationContext.GetService<DWTrackList>();
			// Loads the first page of 100 tracks. A track outside that page isn't found, and the
			// row opens the usual way.
			list.Load(ListTargets.Tracks(), ListPageParameters.PageSize(100));
			// Ids match case-insensitively: row Id "ABC" selects track "abc".
			var track = id == null ? null : list.CurrentBlock.Items.FirstOrDefault(t => string.Equals(t.Id, id, StringComparison.OrdinalIgnoreCase));
			if (track == null)
			{
				base.HandleItemSelected(selectedItem);
				return;
			}
			ApplicationContext.AudioService.Play(track, track.Album);
			// The player is shown after playback starts.
			DWMusicPlayer.EnsureVisible();
		}

		#endregion
	}
}
