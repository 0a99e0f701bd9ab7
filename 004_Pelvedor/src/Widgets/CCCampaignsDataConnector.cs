/*
 * Refreshes reward campaigns from the "InternalRewards" web call and recomputes each stored
 * campaign's available count from its stock rows and location rewards. MakeDataSource builds the
 * web call source and hooks SaveModifiedAndUpdateRedeemCount as its post-processing step. That
 * step runs on each received DataSet: it removes keyed tables through BulkDelete, then writes a
 * fresh AvailableCountField for every matching stored campaign.
 */
using Pelvedor.DataModel;
using Pelvedor.Services;
using Pelvedor.Widgets.DataList;
using EntityFramework.BulkInsert.Extensions;
using Foundation;
using System;
using System.Data;
using System.Linq;

namespace Pelvedor.Widgets
{
	[Preserve(AllMembers = true)]
	[DataConnector("InternalRewards")]
	internal class CCCampaignsDataConnector : DataConnector<IDataSource>, ISupportsApplicationItem
	{
		ApplicationItem applicationItem;

		public ApplicationItem ApplicationItem {
			set {
				applicationItem = value;
			}
		}

		/// <summary>
		/// Runs after each received DataSet. The stock table is looked up under the current name
		/// first and under the campaign-stock name second.
		/// </summary>
		void SaveModifiedAndUpdateRedeemCount(WebcallDataSource datasource, DataSet result)
		{
			// Compatibility with older indexes
			var availableResults = result.Tables[WXConstants.DATATABLE_ENTITY_AVAILABLESTOCKITEM];
			if (availableResults == null) {
				availableResults = result.Tables[WXConstants.DATATABLE_ENTITY_CAMPAIGNSTOCK];
			}
			// Dropping the stock table's primary key keeps it out of the BulkDelete loop below,
			// which handles only tables that still have a key.
			if (availableResults != null && availableResults.PrimaryKey.Length > 0) {
				availableResults.PrimaryKey = new DataColumn[] { };
			}

			foreach (DataTable dataTable in result.Tables) {
				if (dataTable.PrimaryKey.Length > 0) {
					dataTable.BulkDelete();
				}
			}

			using (var storage = StorageStack.ForReading ()) {
				// Each received campaign row is matched to a stored campaign by BackEndId; a row
				// with no stored match is skipped and keeps its old count.
				foreach (DataRow row in result.Tables[WXConstants.DATATABLE_ENTITY_CAMPAIGN].Rows) {
					var id = (Guid)row ["ID"];
					var campaign = storage.Campaign.FirstOrDefault(x => x.BackEndId == id);

					if (campaign == null) {
						continue;
					}

					var availableCountsWithLocation = storage.AvailableStockItemsForCampaigns
						.Where(x => x.RelatedCampaignId == campaign.BackEndId && x.RelatedLocationId != null)
						.GroupBy(x => x.RelatedLocationId)
						.ToList();

					// Stock items with no location are not grouped. Their count is added once for
					// every location group below, so a campaign with no located items ends with 0.
					var availableCountsWithoutLocation = storage.AvailableStockItemsForCampaigns
						.Where(x => x.RelatedCampaignId == campaign.BackEndId && x.RelatedLocationId == null);

					int availableCount = 0;

					// Worked example: 3 items have no location; location A's highest RedeemCount
					// is 5 and it has no reward rows; location B has 2 reward rows. The total is
					// (3 + 5) + (3 + 2) = 13.
					foreach (var locationWithAvaliableCount in availableCountsWithLocation) {
						int availableCountForThisLocation = availableCountsWithoutLocation.Count();

						var highestRedeemCount = locationWithAvaliableCount.Max(x => x.RedeemCount);

						// When the location has reward rows, their count replaces the highest
						// RedeemCount.
						if (storage.CampaignRewardsForLocation.FirstOrDefault(x => x.RelatedCampaignId == campaign.BackEndId && x.RelatedLocationId.Value == locationWithAvaliableCount.Key) != null) {
							highestRedeemCount = storage.CampaignRewardsForLocation
								.Where(x => x.RelatedCampaignId == campaign.BackEndId).Count(x => x.RelatedLocationId.Value == locationWithAvaliableCount.Key);
						}

						availableCountForThisLocation += highestRedeemCount;
						availableCount += availableCountForThisLocation;
					}

					campaign.AvailableCountField = availableCount;
				}

				// Change tracking on these sets is cleared before SaveChanges runs, so what
				// SaveChanges writes depends on this order.
				storage.Campaign.ClearChangeTracking();
				storage.StockItem.ClearChangeTracking();
				storage.ProductCategory.ClearChangeTracking();
				storage.AvailableStockItemsForCampaigns.ClearChangeTracking();
				storage.AvailableStockItemsForStock.ClearChangeTracking();
				storage.SaveChanges();
			}
		}

		public CCCampaignsDataConnector()
		{
		}

		/// <summary>
		/// The reward campaigns (table Campaign) from the web call of the connector's name; each item
		/// keeps its own file, and SaveModifiedAndUpdateRedeemCount recounts the stock of what was
		/// received.
		/// </summary>
		protected override IDataSource MakeDataSource(ApplicationItem properties)
		{
			return new WebcallDataSource(() => "InternalRewards", WXConstants.DATATABLE_ENTITY_CAMPAIGN, "InternalRewards_" + properties.Id + ".xml") {
				PostProcessDataSetHandler = SaveModifiedAndUpdateRedeemCount
			};
		}
	}
}
