using System;
using System.IO;
using System.Threading;

namespace Pelvedor.Services
{
	/// <summary>
	/// The app's store on the device (Storage.xml in the cache folder), opened for reading or for
	/// writing; one is open at a time, and one opened for writing saves its tables when disposed.
	/// </summary>
	internal sealed class StorageStack : IDisposable
	{
		static readonly object gate = new object();
		readonly bool writing;

		internal StorageContext Context { get; private set; }

		StorageStack(bool writing)
		{
			this.writing = writing;
			Monitor.Enter(gate);
			Context = new StorageContext(Path.Combine(ContextService.Context.CacheLocation, "Storage.xml"));
		}

		internal static StorageStack ForReading()
		{
			return new StorageStack(false);
		}

		internal static StorageStack ForWriting()
		{
			return new StorageStack(true);
		}

		public void Dispose()
		{
			if (Context == null)
				return;
			try
			{
				if (writing)
					Context.Save();
			}
			finally
			{
				Context = null;
				Monitor.Exit(gate);
			}
		}

		/// <summary>
		/// The reward campaigns kept (table Campaign).
		/// </summary>
		internal StorageSet<StoredCampaign> Campaign
		{
			get { return Context.Set("Campaign", row => new StoredCampaign(row)); }
		}

		/// <summary>
		/// The stock available for the campaigns, per location.
		/// </summary>
		internal StorageSet<StoredStockItem> AvailableStockItemsForCampaigns
		{
			get { return Context.Set("AvailableStockItemsForCampaigns", row => new StoredStockItem(row)); }
		}

		/// <summary>
		/// The stock available for the stock items.
		/// </summary>
		internal StorageSet<StoredStockItem> AvailableStockItemsForStock
		{
			get { return Context.Set("AvailableStockItemsForStock", row => new StoredStockItem(row)); }
		}

		/// <summary>
		/// The rewards of the campaigns kept per location.
		/// </summary>
		internal StorageSet<StoredCampaignReward> CampaignRewardsForLocation
		{
			get { return Context.Set("CampaignRewardsForLocation", row => new StoredCampaignReward(row)); }
		}

		/// <summary>
		/// The stock items kept (table StockItem).
		/// </summary>
		internal StorageSet<System.Data.DataRow> StockItem
		{
			get { return Context.Set("StockItem", row => row); }
		}

		/// <summary>
		/// The product categories kept (table ProductCategory).
		/// </summary>
		internal StorageSet<System.Data.DataRow> ProductCategory
		{
			get { return Context.Set("ProductCategory", row => row); }
		}

		/// <summary>
		/// Writes the store's tables to its file now, also when it was opened for reading.
		/// </summary>
		internal void SaveChanges()
		{
			Context.Save();
		}
	}
}
