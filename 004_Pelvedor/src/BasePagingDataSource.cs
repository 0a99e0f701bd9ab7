using System;

namespace Pelvedor
{
	/// <summary>
	/// Paging state comes from the HasNextPage and GetNextPage delegates; without them HasMoreData
	/// stays false.
	/// </summary>
	internal class BasePagingDataSource<TObject, TData> : BaseDataSource<TObject, string, TData>, ICanLoadMoreData
	{
		bool hasMoreData;
		public bool HasMoreData
		{
			get
			{ 
				return hasMoreData; 
			}
			private set
			{
				hasMoreData = value;
				// The change event fires on every assignment, even when the value is unchanged.
				HasMoreDataChanged?.Invoke(this, EventArgs.Empty);
			}
		}

		public delegate bool HasNextPageDelegate(string json);
		public HasNextPageDelegate HasNextPage { get; set; }
		public delegate void NextPageDelegate(string json);
		public NextPageDelegate GetNextPage { get; set; }

		public event EventHandler HasMoreDataChanged;

		/// <summary>
		/// The request comes later (SetNewRequest); its answers are kept as text in a cache of
		/// their own, under the request's address.
		/// </summary>
		protected BasePagingDataSource()
			: base((NetworkRequest)null, new UrlCache<string, TData>(), r => r.Url)
		{
		}

		public override void Update(bool forceRefresh = false)
		{
			// GetNextPage is called with null before the base update, so the delegate must
			// tolerate a null argument.
			if (GetNextPage != null)
				GetNextPage(null);

			base.Update(forceRefresh);
		}

		public void SetNewRequest(NetworkRequest newRequest)
		{
			request = newRequest;
		}
			
		public void LoadMoreData()
		{
			if(GetNextPage != null)
				GetNextPage(null);

			// Loading more only notifies listeners; it does not start a network update itself.
			OnDataUpdated();
		}

		protected override void DoUpdateCompleted ()
		{
			HasMoreData = HasNextPage != null && HasNextPage(null);
			base.DoUpdateCompleted();
		}

		protected override void UpdateFailedHandler(Object ex, IDataRequest request)
		{
			// HasMoreData is recomputed on failure too, so the load-more UI stays consistent with
			// the delegate.
			HasMoreData = HasNextPage != null && HasNextPage(null);
			base.UpdateFailedHandler(ex, request);
		}

		/// <summary>
		/// Work to finish before an update fetches, or null when there is none: the answer is
		/// fetched and parsed by the update itself.
		/// </summary>
		protected virtual System.Threading.Tasks.Task PrepareJsonData(bool forceRefresh)
		{
			return null;
		}

		/// <summary>
		/// Fetches the data again, as after the user signed in.
		/// </summary>
		protected void DoUpdate()
		{
			Update(true);
		}
	}
}
