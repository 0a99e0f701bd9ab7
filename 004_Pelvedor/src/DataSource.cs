using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;

namespace Pelvedor
{
	/// <summary>
	/// The items a list shows, filled by a controller that loads them. While its events are wired,
	/// each change of the items is reported as DataTaskCompleted.
	/// </summary>
	internal class DataSource<T> : ObservableCollection<T>, ICanWireEvents, ICanUnwireEvents, IDataSource
	{
		bool wired;

		/// <summary>
		/// The object that loads the items.
		/// </summary>
		public object Controller { get; set; }

		public event EventHandler DataTaskCompleted;

		public event EventHandler DataTaskUpdateFailed;

		public event EventHandler DataSourceDidStartUpdating;

		public event EventHandler DataSourceDidStartParsing;

		public void DoWireEvents ()
		{
			if (wired)
				return;
			wired = true;
			CollectionChanged += HandleCollectionChanged;
		}

		public void DoUnwireEvents ()
		{
			if (!wired)
				return;
			wired = false;
			CollectionChanged -= HandleCollectionChanged;
		}

		void HandleCollectionChanged (object sender, NotifyCollectionChangedEventArgs e)
		{
			DataTaskCompleted?.Invoke (this, EventArgs.Empty);
		}

		public DataSource ()
		{
		}

		/// <summary>
		/// A source of the one item.
		/// </summary>
		public DataSource (T value)
		{
			this.value = value;
			Add (value);
		}

		/// <summary>
		/// The item the source was made of.
		/// </summary>
		internal readonly T value;

		public event DataSourceUpdateCompletedEventHandler UpdateCompleted;

		public event DataSourceUpdateFailedEventHandler UpdateFailed;

		public event Action DidStartParsing;

		public event Action DidStartUpdating;

		public object Result {
			get { return this; }
		}

		/// <summary>
		/// The items are held as they were given, so they are never out of date.
		/// </summary>
		public bool IsUpdateRequired {
			get { return false; }
		}

		public bool IsSwitchingDataSource {
			get { return false; }
		}

		/// <summary>
		/// Nothing is loaded: the items held are reported as the update's result.
		/// </summary>
		public void Update (bool forceRefresh = false)
		{
			UpdateCompleted?.Invoke (this, new DataSourceUpdateCompletedEventArgs (value, this, null));
		}

		public void BindValues ()
		{
		}

		public void MapValues ()
		{
		}
	}
}
