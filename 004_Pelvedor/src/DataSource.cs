using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;

namespace Pelvedor
{
	/// <summary>
	/// The items a list shows, filled by a controller that loads them. While its events are wired,
	/// each change of the items is reported as DataTaskCompleted.
	/// </summary>
	internal class DataSource<T> : ObservableCollection<T>, ICanWireEvents, ICanUnwireEvents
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
	}
}
