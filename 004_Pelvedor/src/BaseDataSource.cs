/*
 * Fetches data of type TData for a network request, keeps it in a UrlCache under a key built from
 * that request, parses it into a TObject and tells listeners when done. Update builds the request
 * (a new one from the factory delegate when one was given), derives the key, and, when a fetch is
 * needed, adds three steps to a PelvedorThreadQueue in this order: save the key in the cache's
 * table, download and cache the data, then parse the cached value and keep the result in
 * dataObject. The completion passed to ExecuteAsync raises UpdateCompleted even when no fetch was
 * queued; download errors reach UpdateFailed.
 */
using System;

namespace Pelvedor
{
	internal partial class BaseDataSource<TObject, TKey, TData> : IUrlDataUpdated<TKey>, IDataRequest, IDataSource
	{
		/// <summary>
		/// Maps a request to its cache key; Update calls it once per update, after any rebuild of
		/// the request, so the key matches the request actually sent.
		/// </summary>
		internal delegate TKey CreateCacheKeyDelegate (NetworkRequest request);

		/// <summary>
		/// The handler Update passes as the error callback is OnParserFailed, which forwards to the
		/// ParserFailed listeners.
		/// </summary>
		internal delegate TObject DataSourceParseHandler (TData data, DataSourceParserFailedHandler onErrorHandler = null);

		/// <summary>
		/// Set only by the second constructor; when set, every Update replaces request with a new
		/// one from this factory.
		/// </summary>
		private Func<NetworkRequest> createRequestDelegate;
		private UrlCache<TKey, TData> cacheInstance;
		protected NetworkRequest request;
		private DataSourceParseHandler parseHandler;
		private CreateCacheKeyDelegate createCacheKeyDelegate;
		private object dataObject;
		private object DataList;
		private DataSourceUpdateCompletedEventHandler updateCDelegate;
		private DataSourceUpdateFailedEventHandler updateFDelegate;
		private DataSourceCacheErrorHandler cacheErrorDelegate;
		private DataSourceParserFailedHandler parserFailedDelegate;
		private Action DidStartUpdatingDelegate;
		private Action DidStartParsingDelegate;

		public UrlCache<TKey, TData> Cache {
			get;
			private set;
		}

		public NetworkRequest Request {
			set {
				this.request = value;
			}
		}

		public DataSourceParseHandler ParseHandler {
			set {
				this.parseHandler = value;
			}
		}

		/// <summary>
		/// The ParseDataAsListHandler setter stores only whether a handler was given: non-null
		/// makes this true, null makes it false, and the delegate itself is not kept.
		/// </summary>
		protected bool ParsedDataObjectToList;

		public ParseDataAsListDelegate ParseDataAsListHandler {
			set {
				this.ParsedDataObjectToList = value != null;
			}
		}
		
		public CreateCacheKeyDelegate CreateKeyDelegate {
			set {
				this.createCacheKeyDelegate = value;
			}
		}

		public object DataObject {
			set {
				this.dataObject = value;
			}
		}

		public TObject TypedObject { get; }

		public event DataSourceUpdateCompletedEventHandler UpdateCompleted {
			add {
				this.updateCDelegate += value;
			}

			remove {
				this.updateCDelegate -= value;
			}
		}

		public event DataSourceUpdateFailedEventHandler UpdateFailed {
			add {
				this.updateFDelegate += value;
			}

			remove {
				this.updateFDelegate -= value;
			}
		}

		public event DataSourceCacheErrorHandler OnCacheError {
			add {
				this.cacheErrorDelegate += value;
			}
			remove {
				this.cacheErrorDelegate -= value;
			}
		}

		public event DataSourceParserFailedHandler ParserFailed {
			add {
				this.parserFailedDelegate += value;
			}
			remove {
				this.parserFailedDelegate -= value;
			}
		}

		public event Action DidStartParsing {
			add {
				this.DidStartParsingDelegate += value;
			}
			remove {
				this.DidStartParsingDelegate -= value;
			}
		}

		public event Action DidStartUpdating {
			add {
				this.DidStartUpdatingDelegate += value;
			}

			remove {
				this.DidStartUpdatingDelegate -= value;
			}
		}

		/// <summary>
		/// With this constructor the same request object is used by every update.
		/// </summary>
		public BaseDataSource (NetworkRequest request, UrlCache<TKey, TData> cacheInstance, CreateCacheKeyDelegate createCacheKeyDelegate) {
			this.request = request;
			this.cacheInstance = cacheInstance;
			this.createCacheKeyDelegate = createCacheKeyDelegate;
		}

		public BaseDataSource (Func<NetworkRequest> createRequestDelegate, UrlCache<TKey, TData> cacheInstance, CreateCacheKeyDelegate createCacheKeyDelegate) {
			this.createRequestDelegate = createRequestDelegate;
			this.cacheInstance = cacheInstance;
			this.createCacheKeyDelegate = createCacheKeyDelegate;
		}

		// Use forceRefresh in umbracoManager etc, but not in the AppInfo widget
		public virtual void Update (bool forceRefresh = false)
		{
			if (this.createRequestDelegate != null)
				this.request = createRequestDelegate ();

			var key = this.createCacheKeyDelegate (this.request);
			// Download step: a thrown error is reported through GetDataErrorHandler and
			// default(TData) is returned, so the next step adds nothing to the cache.
			Func<TData> getData = delegate {
				// Not cached locally, so try to download it.
				DoDidStartUpdating();
				// Session recording is enabled by either flag, so it stays on whenever
				// IsSalesForce is true.
				request.Telemetry.sessionRecordingEnabled = AppData.IsSalesForce || TheApp.Current.Details ().UsageStatisticsEnabled;

				TData data = default(TData);
				try {
					data = new MixedRequestService().GetResponse<TData>(request);
				} catch (Exception ex) {
					GetDataErrorHandler (ex);
				}
				return data;
			};

			var queue = new PelvedorThreadQueue();

			// Without forceRefresh the fetch is queued only when the key is not cached yet;
			// the completion below runs either way.
			if (forceRefresh || !this.cacheInstance.Contains(key)) {
				queue.Add(delegate (Action<ProgressCallback, object> progress, Action completed) {
					AppData.Services.IApplicationService.MarkAsUpdated(request.Url);

					queue.AddThreadAction(delegate {
						// The key is recorded in the table before the download starts.
						this.cacheInstance.SaveKeyInTable(key);
					});

					queue.AddThreadAction(delegate {
						var data = getData();
						// Null data is not cached, so the parse step below finds no entry for the
						// key, logs an error and stops.
						if (data != null) {
							cacheInstance.Add(key, data);
							if (DidStartParsingDelegate != null)
								DidStartParsingDelegate ();
						}
					});

					queue.AddThreadAction(delegate {
						var obj = default(TObject);

						if (!cacheInstance.Contains(key)) {
							// Oops, data was not fetched correctly
							string errorMessage = string.Format("Failed to load file: {0}", key);
							Log.Error(errorMessage);
							return;
						}

						// parseHandler must be set before this step runs; the cached value is
						// parsed twice, once by this handler for the result and once by the
						// virtual Parse hook that subclasses override.
						obj = parseHandler(cacheInstance.Value(key), OnParserFailed);

						Parse(cacheInstance.Value(key));
						// ReSharper disable once CompareNonConstrainedGenericWithNull
						if (obj == null) {
							return;
						}
						DataObject = obj;
					});
				});
			}

			// A queue failure goes to UpdateFailedHandler; on success UpdateCompleted is queued
			// and then dispatched.
			queue.ExecuteAsync(delegate {
				DoUpdateCompleted();
				LocalHandlerQueue.DispatchAll ();
			}, UpdateFailedHandler);
		}

		protected virtual void DoDidStartUpdating () {
			if (this.DidStartUpdatingDelegate != null) {
				this.DidStartUpdatingDelegate ();
			}
		}

		/// <summary>
		/// A failed download is reported as a failure of the request.
		/// </summary>
		protected virtual void GetDataErrorHandler (object ex) {
			UserMessage.ShowWarning (null, TheApp.Strings ("fetching_data_failed"));
			this.UpdateFailedHandler (ex, request);
		}

		protected virtual void UpdateFailedHandler (object ex, IDataRequest request) {
			if (this.updateFDelegate != null) {
				this.updateFDelegate (this, new DataSourceUpdateFailedEventArgs (ex, request));
			}
		}

		protected virtual void DoUpdateCompleted () {
			// Listeners are handed to LocalHandlerQueue instead of being called directly; callers
			// follow this with DispatchAll.
			LocalHandlerQueue.DispatchInAction (delegate {
				if (this.updateCDelegate != null) {
					this.updateCDelegate (this, new EventArgs());
				}
			});
		}

		public virtual void Parse (TData data) { }

		public virtual void UrlDataUpdated (TKey key) { }

		/// <summary>
		/// True only while the cache holds no entries at all; a single cached entry makes it false.
		/// </summary>
		public virtual bool CanRefresh {
			get {
				return this.cacheInstance.Count == 0;
			}
		}

		private void OnParserFailed (object ex) {
			if (this.parserFailedDelegate != null) {
				this.parserFailedDelegate (ex);
			}
		}

		/// <summary>
		/// Tells the listeners that the data held changed, as a finished update does.
		/// </summary>
		protected void OnDataUpdated () {
			this.DoUpdateCompleted ();
			LocalHandlerQueue.DispatchAll ();
		}

		/// <summary>
		/// The data object of the last update that parsed, null before it.
		/// </summary>
		public object Result {
			get { return this.dataObject; }
		}

		public bool IsUpdateRequired {
			// Stays true until a parse has produced a non-null object.
			get { return this.dataObject == null; }
		}

		public bool IsSwitchingDataSource {
			get { return false; }
		}

		/// <summary>
		/// The request holds all it needs, so there are no parameters to bind.
		/// </summary>
		public void BindValues () { }

		/// <summary>
		/// The parse handler reads the data; there is nothing to map.
		/// </summary>
		public void MapValues () { }

		/// <summary>
		/// Where the request's answer is kept; null without a request.
		/// </summary>
		public string Filepath {
			get { return this.request != null ? this.request.Filepath : null; }
		}

		public event DataExtractingCompleteEventHandler DataExtractingCompletedEvent {
			// Handlers go to the current request; with no request they are dropped, and a request
			// later rebuilt by the factory does not carry them.
			add { if (request != null) request.DataExtractingCompletedEvent += value; }
			remove { if (request != null) request.DataExtractingCompletedEvent -= value; }
		}

		public void Refresh ()
		{
			// Refresh always fetches, even when the key is already cached.
			Update (true);
		}

		public System.Collections.Generic.IDictionary<string, string> Constraints {
			// Without a request this returns a new empty dictionary on each call, so changes made
			// to it are not kept.
			get { return request != null ? request.Constraints : new System.Collections.Generic.Dictionary<string, string> (); }
		}

		public NetworkRequest OriginalNetworkRequest {
			get { return request; }
		}
	}
}
