using System;
using System.Data;

namespace Pelvedor.Services
{
	/// <summary>
	/// A reward of a campaign (column RelatedCampaignId) kept in the store for a location (column
	/// RelatedLocationId).
	/// </summary>
	internal sealed class StoredCampaignReward
	{
		readonly DataRow row;

		internal StoredCampaignReward(DataRow row)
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
	}
}
