using System;
using System.Data;

namespace Pelvedor.Services
{
	/// <summary>
	/// Available stock kept in the store for a campaign (column RelatedCampaignId), at a location
	/// (column RelatedLocationId, empty for stock without a location), with its redeem count
	/// (column RedeemCount).
	/// </summary>
	internal sealed class StoredStockItem
	{
		readonly DataRow row;

		internal StoredStockItem(DataRow row)
		{
			this.row = row;
		}

		internal Guid RelatedCampaignId
		{
			get { return (Guid)row["RelatedCampaignId"]; }
		}

		internal Guid? RelatedLocationId
		{
			get { return row["RelatedLocationId"] as Guid?; }
		}

		internal int RedeemCount
		{
			get { return row.IsNull("RedeemCount") ? 0 : Convert.ToInt32(row["RedeemCount"]); }
		}
	}
}
