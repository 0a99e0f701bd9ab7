using System;

namespace Pelvedor
{
	/// <summary>
	/// The messages the device received (PushMessages), as a data source: an update reads them.
	/// </summary>
	internal class PushMessagesDataSource : IDataSource
	{
		public event DataSourceUpdateCompletedEventHandler UpdateCompleted;
		public event DataSourceUpdateFailedEventHandler UpdateFailed;
		public event Action DidStartParsing;
		public event Action DidStartUpdating;

		public object Result { get; private set; }

		public bool IsUpdateRequired { get { return Result == null; } }

		public bool IsSwitchingDataSource { get { return false; } }

		public void Update(bool forceRefresh = false)
		{
			DidStartUpdating?.Invoke();
			try {
				Result = PushMessages.Rows;
			} catch (Exception ex) {
				UpdateFailed?.Invoke(this, new DataSourceUpdateFailedEventArgs(ex, null));
				return;
			}
			UpdateCompleted?.Invoke(this, EventArgs.Empty);
		}

		public void BindValues()
		{
		}

		public void MapValues()
		{
		}
	}
}
