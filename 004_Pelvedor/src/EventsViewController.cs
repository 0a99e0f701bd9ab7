/*
 * An events list widget. The data source comes from the number after "!" in "eventsDataSource".
 * Bind registers an "Infodata" trigger and a Last.fm request. Lists that arrive are cut down to
 * events whose end time is at least now minus BootLoader.Timeout seconds, then shown. Notification
 * observers follow newer Last.fm models as they appear, and CleanUp removes them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using CoreGraphics;
using Foundation;
using UIKit;
using Pelvedor.Dataconnectors;
using Pelvedor.DataModel;
using FacebookModel;

namespace Pelvedor
{
	[WidgetAttribute ("Events")]
	class EventsViewController : BaseList<CMSListContent, EventsCell>
	{
		CMSList eventData;
		LastFMDataSource lastFMDataSource;
    
		public int DataSourceID { get; private set; }

		NSObject lastModelNotification, modelUpdatedNotification;

		bool showTimeInsteadOfDate;

		/// <summary>
		/// The rows show the event's title, and its date and place; the segment header is the
		/// list's, whose changes SelectedSegmentChanged takes.
		/// </summary>
		public EventsViewController ()
		{
			resolveTitle = item => item.Title;
			resolveDetail = item => item.Description;
			segmentHeader = new UISegmentedControl ();
			segmentHeader.ValueChanged += SelectedSegmentChanged;
		}

		internal override void CleanUp ()
		{
			// Each observer is removed only if present, then cleared so it cannot be removed
			// twice.
			if(modelUpdatedNotification != null)
				NSNotificationCenter.DefaultCenter.RemoveObserver(modelUpdatedNotification);
			modelUpdatedNotification = null;
			if(lastModelNotification != null)
				NSNotificationCenter.DefaultCenter.RemoveObserver(lastModelNotification);
			lastModelNotification = null;
		}

		/// <summary>
		/// The id of the screen's item, whose detail a row opens.
		/// </summary>
		Guid ApplicationId { get { return ApplicationItem.Id; } }

		/// <summary>
		/// The place the events are asked for (the item's Subject).
		/// </summary>
		string BSubject { get { return ApplicationItem.CustomInformation.GetString("Subject"); } }

		/// <summary>
		/// The navigation bar's refresh button; its tap refreshes the rows.
		/// </summary>
		UIButton navigationBarButton = new UIButton();

		event EventHandler RefreshButtonClicked;

		/// <summary>
		/// The rows taken out for being empty, the subscriptions the screen ends when it goes, and
		/// the last answer of Last.fm.
		/// </summary>
		List<CMSListContent> emptyScopedList = new List<CMSListContent>();

		List<IDisposable> unloadable = new List<IDisposable>();

		LastFMModel LastModel { get; set; }

		const int ResourceTypeHtml = 1;

		/// <summary>
		/// The rows shown last.
		/// </summary>
		ICollection<CMSListContent> CachedDataSource { get { return eventData; } }

		/// <summary>
		/// The app's layouts.
		/// </summary>
		LayoutManager LayoutManager { get { return LayoutManager.Current; } }

		/// <summary>
		/// Runs the changes, then the table shows the rows again.
		/// </summary>
		void PerformUpdates(System.Action changes)
		{
			changes();
			RebindData();
		}

		/// <summary>
		/// The next step once the events are read: the rows show, or the error is told.
		/// </summary>
		void invokeNext(string[] status, params object[] values)
		{
			// A non-null first status is an error text; it is only logged, and the rows stay as
			// they were.
			if (status[0] != null)
				Log.Debug("Events not read: " + status[0]);
			else
				SetDataSource(eventData);
		}

		internal override void DidSelectRow (CMSListContent item, NSIndexPath indexPath)
		{
				// The detail view gets the whole list along with the tapped item.
				AppDelegate.Instance.OpenDetailView (ApplicationId, this, item, eventData);
				TableView.DeselectRow (indexPath, true);
		}
    
		public override void ViewDidLoad ()
		{

			showTimeInsteadOfDate = ApplicationItem.CustomInformation.GetBool("enabletime");

			base.ViewDidLoad ();

			var datasourceConfigurationValue = ApplicationItem.CustomInformation.GetString("eventsDataSource");

			// Takes the number after the first "!", e.g. "events!1" gives 1. A null value or one
			// without "!" gives -1, and a suffix that is not numeric makes Convert throw.
			var datasourceConfigId = datasourceConfigurationValue == null || !datasourceConfigurationValue.Contains("!")  ? -1 : Convert.ToInt32(
				datasourceConfigurationValue.Substring(datasourceConfigurationValue.IndexOf("!") + 1)
			);

			// -1 selects the CMS pair, 0 the Facebook pair and 1 the Last.fm pair.
			DataSourceID = ResourceContext.GetResourceId(
				datasourceConfigId == -1 ?  CMSResourceIdentifiers.CmsAppItemSourcePair : datasourceConfigId == 0 ?
				CMSResourceIdentifiers.FacebookAppItemSourcePair : datasourceConfigId == 1 ? CMSResourceIdentifiers.LastFMAppItemSourcePair : new System.Diagnostics.StackTrace().ToString(), ApplicationItem.ResourceId);

			lastFMDataSource = new LastFMDataSource(BSubject, ApplicationItem) {
				Hasher = item => ((FacebookModel.Event)item).facebookeid
			};

			// With source 1 the refresh button is hidden; otherwise a refresh reloads the rows
			// from the Last.fm source's raw data.
			if(datasourceConfigId == 1)
				navigationBarButton.Hidden = true;
			else
				RefreshButtonClicked += PullToRefreshForLastFM;

			Log.Debug("Setting hasher of lastFMDataSource for " + ApplicationItem.ResourceId);

			Bind();
		}

		void DataUpdated(object sender, EventArgs e)
		{
			CMSList newList = (CMSList)sender;

			Log.Debug("Datasource for eventspage arrived");

			if(newList != null)
			{
				// Keeps events ending no earlier than now minus BootLoader.Timeout seconds; with a
				// timeout of 30, an event that ended a minute ago is dropped. DateTime.Parse
				// throws on an unreadable end_time.
				newList.FilterChildren(item => DateTime.Parse(((FacebookModel.Event)item).end_time) >= (System.DateTime.Now - TimeSpan.FromSeconds(BootLoader.Timeout)));

				newList.FilterRemoveEmptyScopedItems(emptyScopedList);

				// The list is shown before the locations are filled in on the next lines.
				SetDataSource(eventData = newList);

				newList.Children.ForEach(
					(item) =>
					{
						((FacebookModel.Event)item).location_obj = LocatieInfo.Deserialize(((FacebookModel.Event)item).location_obj_raw);
					}
				);
			}
		}

		void PullToRefreshForLastFM(object sender, EventArgs evts)
		{
			if(lastFMDataSource != null)
				SetDataSource((CMSList)lastFMDataSource.Raw);
		}

		#pragma warning disable 0618
		protected override void SetDataSource(System.Collections.Generic.ICollection<CMSListContent> data)
		{
			// A null list keeps the cached rows only when the source is Facebook, a cache exists
			// and the BootLoader is running.
			if(data == null && DataSourceID == CMSResourceIdentifiers.FacebookAppItemSourcePair && CachedDataSource != null && BootLoader.Executing)
				data = CachedDataSource;

			base.SetDataSource(data);
		}

		void Bind() /* Single Load on viewpager */
		{
			// The trigger's subscription is kept in unloadable. The first result goes to
			// DataUpdated as the sender.
			unloadable.Add(ApplicationItem.AddTrigger("Infodata", Consts.UIActionDefaultRestPolicy, (object sender, CompletedEventArgs evts) =>
			{
				DataUpdated(evts.Results.First(), evts);
			}));

			lastModelNotification = null;
			modelUpdatedNotification = null;

			// On success, the rows are set and rebound on the main thread. The observers are then
			// replaced, each old one removed before its new one is added, so at most one of each
			// is active.
			LastModel = lastFMDataSource.RequestData(
			(newList, error) =>
			{
				Log.Debug("Datasource for eventspage arrived");

				if(error == null)
				{
					InvokeOnMainThread(delegate
					{
						this.PerformUpdates(delegate
						{
							SetDataSource((CMSList)newList);
						});
					});

					BInvokeOnMainThread(delegate
					{
						if(modelUpdatedNotification != null)
							NSNotificationCenter.DefaultCenter.RemoveObserver(modelUpdatedNotification);
						modelUpdatedNotification = NSNotificationCenter.DefaultCenter.AddObserver("ModelUpdated", un =>
						{
							BInvokeOnMainThread(delegate
							{
								SetDataSource((CMSList)lastFMDataSource.Raw);
							});
						});

						if(lastModelNotification != null)
							NSNotificationCenter.DefaultCenter.RemoveObserver(lastModelNotification);
						lastModelNotification = NSNotificationCenter.DefaultCenter.AddObserver(LastModel.ModelNotificationNameKey, un =>
						{
							// The old model is disposed on the main thread and replaced by the
							// last registered instance for this item whose key differs from the
							// notification's name; Last throws if there is none.
							var oldModel = LastModel;
							BInvokeOnMainThread(() => oldModel.Dispose());
							LastModel = LastFMDataSource.Instances.Last(
								p => p.Value.ModelNotificationNameKey != un.Name.ToString() &&
								     LastFMDataSource.IdOf(p.Value) == ApplicationItem.ResourceId
							).Value;
							BInvokeOnMainThread(delegate
							{
								LastModel.LastEmbDataSource.SetFeedback((showErrors, settingsData) =>
								{
									Log.Debug("Refreshing lastmodel");
									string _emptyData = PelvedorXSLT.FormatFacebookUserToJson(null, settingsData);

									Log.Debug(_emptyData);

									this.LayoutManager.getAppResources().getHTMLByUrlData(
										ApplicationItem.CustomInformation.GetString("LastFMContent"),
										e1 => ApplicationItem.CustomInformation["LastFMContent"] = e1.Results.First().ToObject<string[]>(),
										null,
										null,
										ResourceTypeHtml,
										LastModel.LastEmbDataSource.dataSubject,
										_emptyData);
								});
								LastModel.LastEmbDataSource.Refresh(false);

								// The model takes the notification's name as its key.
								LastModel.ModelNotificationNameKey = un.Name.ToString();
							});
						});
					});

				}

				// The callback always returns false.
				return false;
			});
		}
    
		#region SegmentedControl
		internal override void SelectedSegmentChanged(object sender, EventArgs e)
		{
		}
		#endregion

        #region ITableCellSource implementation
        internal override void DrawCell (CMSListContent item, UITableViewCell cell, NSIndexPath indexPath)
		{
			var eventsCell = cell as EventsCell;
			// Only EventsCell rows receive the time flag; any other cell is left as it is.
			if (eventsCell != null)
				eventsCell.ShowTime = showTimeInsteadOfDate;
		}
		#endregion

		[ScriptProperty("Account", true)]
		public static void SetScriptAccount(ApplicationItem item, string value)
		{
			item.CustomInformation["appaccount"] = value;
		}

		void DoProcess(FacebookModel.User user, string error)
		{
			// An error goes on as the first status, so invokeNext only logs it.
			if(error != null)
			{
				invokeNext(new string[] { error, BootLoader.ProcessGuid.ToString() });
				return;
			}

			eventData = new CMSList { Children = new List<CMSListContent>() };

			var i = 0;

			foreach(var item in user.events.data)
			{
				// The loop stops at the first event that ended before the cutoff, so entries after
				// it are not checked. The kept events are numbered from 1.
				if(DateTime.Parse(item.end_time) >= (System.DateTime.Now - TimeSpan.FromSeconds(BootLoader.Timeout)))
				{
					item.ResourceId = ++i;

					eventData.Children.Add(item);

					// An event's address is geocoded; otherwise its raw location JSON is used, and
					// failing both, a serialized empty location.
					var location = item.location != null ? Pelvedor.XmlGeoEncoding.LocationByAddress(item.location) :
						item.location_obj_raw ?? Newtonsoft.Json.JsonConvert.SerializeObject(new EmptyGeoNamesInfo());

					Log.Debug ("Adding event for " + item.location + " / " + location);

					LatLngTuple t = Newtonsoft.Json.JsonConvert.DeserializeObject<LatLngTuple>(location);

				    LocatieInfo address = ((GeoNamesInfoTuple) t).ToObject<LocatieInfo>();
                    address.markerImage = ((GeoNamesInfoTuple) t).image;
					
					item.location_obj = address;
				}
				else
					break;
			}

			// A null status makes invokeNext show the newly built list.
			invokeNext(new string[] { null, BootLoader.ProcessGuid.ToString() }, user, error);
		}
	}
}
