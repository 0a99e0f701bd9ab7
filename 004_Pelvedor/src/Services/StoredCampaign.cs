using System;
using System.Data;

namespace Pelvedor.Services
{
	/// <summary>
	/// A reward campaign kept in the store (table Campaign): its back end's id (column ID) and the
	/// count of rewards it still has available (column AvailableCount).
	/// </summary>
	internal sealed class StoredCampaign
	{
		readonly DataRow row;

		internal StoredCampaign(DataRow row)
		{
			this.row = row;
		}

		internal Guid BackEndId
		{
			get { return (Guid)row["ID"]; }
		}

		internal int AvailableCountField
		{
			set
			{
				if (!row.Table.Columns.Contains("AvailableCount"))
					row.Table.Columns.Add("AvailableCount", typeof(int));
				row["AvailableCount"] = value;
			}
		}
	}
}
