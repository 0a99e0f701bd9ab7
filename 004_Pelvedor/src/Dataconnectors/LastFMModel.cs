using System;

namespace Pelvedor.Dataconnectors
{
	/// <summary>
	/// An answer of Last.fm for an item: the notification it is announced under and the source of
	/// its embedded content.
	/// </summary>
	class LastFMModel : IDisposable
	{
		internal LastFMModel(Guid itemId, string subject)
		{
			ItemId = itemId;
			ModelNotificationNameKey = "LastFMModel." + Guid.NewGuid().ToString("N");
			LastEmbDataSource = new LastFMEmbDataSource(subject);
		}

		internal Guid ItemId { get; private set; }

		internal string ModelNotificationNameKey { get; set; }

		internal LastFMEmbDataSource LastEmbDataSource { get; private set; }

		public void Dispose()
		{
			LastFMDataSource.Instances.Remove(ModelNotificationNameKey);
		}
	}
}
