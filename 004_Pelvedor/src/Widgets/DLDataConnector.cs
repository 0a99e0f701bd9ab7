/*
 * One data connector registered under every list-style name in the attributes below. It chooses
 * between a table-backed DLDataSource and a plain DLDataContainer.
 */
using System;
using Pelvedor.DataModel;
using Pelvedor.Services;
using Pelvedor.Widgets.DataList;
using Foundation;
using UIKit;

namespace Pelvedor.Widgets
{
	[DataConnector("Lijst", 0)]
	[DataConnector("DataList")]
	[DataConnector("AttendeesList")]
	[DataConnector("Comments")]
	[DataConnector("LookupField")]
	[DataConnector("FoodOrdering")]
	[DataConnector("Appointments")]
	[DataConnector("Appointments__AppointmentTypes")]
	[DataConnector("Appointments__AppointmentResources")]
	[DataConnector("Appointments__AvailableTimeSlots")]
	[DataConnector("IBeacon")]
	[DataConnector("DuckHunt")]
	[DataConnector("Chat__AvailableUsers")]
	[DataConnector("Attendees")]
	[DataConnector("Attendees__Experience")]
    [DataConnector("Spotify")]
    [DataConnector("SpotifyTrackList")]
    [DataConnector("Muziek", 1, "CMS")]
	[DataConnector("Muziek", 2, "soundcloud")]
	[DataConnector("Discografie")]
	[DataConnector("FAQ")]
	[DataConnector("Locaties")]
	[DataConnector("Personen")]
	[DataConnector("Producten")]
                [DataConnector("GooglePlus")]
	[DataConnector("Link")]
	[DataConnector("Link2")]
	[DataConnector("PDF")]
	[DataConnector("VideoYouTubeChannelDataSource")]
	[DataConnector("VideoList")]
	[Preserve(AllMembers = true)]
	internal class DLDataConnector : DataConnector<IDataSource>, ISupportsApplicationItem
	{
		/// <summary>
		/// Setting on the item that names the primary data table; its value must parse as a Guid.
		/// </summary>
		internal const string DataTableIdProperty = "DataTableId";
		ApplicationItem applicationItem;

		public ApplicationItem ApplicationItem {
			set {
				applicationItem = value;
			}
		}

		public DLDataConnector()
		{
		}

		/// <summary>
		/// The list's rows come from the web service of the item's data list settings; an item that
		/// names its data table (DataTableId) keeps the service's answers in the device's store and
		/// lists that table's rows from it.
		/// </summary>
		protected override IDataSource MakeDataSource(ApplicationItem properties)
		{
			var webService = new DLSettings(properties).WebService;
			var source = webService == null || properties.DataSources == null ? null : properties.DataSources.Find(s => s.Name == webService.Name);
			Guid dataTableId;
			if (source != null && Guid.TryParse(properties[DataTableIdProperty], out dataTableId))
				return properties.DataSource = new DLDataSource(source.Id, dataTableId);
			return new DLDataContainer(webService, properties);
		}
	}
}
