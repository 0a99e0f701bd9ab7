namespace Pelvedor
{
	/// <summary>
	/// Tells the screens that registered for campaign changes that the campaigns changed.
	/// </summary>
	internal class CampaignManager
	{
		readonly ApplicationCache cache;

		internal CampaignManager(ApplicationCache cache)
		{
			this.cache = cache;
		}

		/// <summary>
		/// Every action registered for a campaign type runs.
		/// </summary>
		internal void PerformInvalidation()
		{
			foreach (var type in cache.NotifiedTypes)
				foreach (var action in cache.NotificationsOf(type))
					action();
		}
	}
}
