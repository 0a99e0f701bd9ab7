/*
 * Loads one piece of data through a shared cache and turns it into a typed object and, optionally,
 * a list for listeners. Update either takes data already cached under the request's id, parses it
 * and raises UpdateCompleted at once, or asks the cache to fetch it and raises DidStartUpdating.
 * When a CacheGetRequest completes, the handler hooked up in the CacheRequest setter reads the
 * data back out of the cache and runs the same parse and completion. Parse keeps its results in
 * fields that the completion event carries.
 */
using System;
using System.Collections.Generic;

namespace Pelvedor
{
	internal partial class GenericDataSource<TObject, TKey, TData> : IDataSource, ISupportsCacheRequest<TKey> {
		/// <summary>
		/// Other sources share this cache; here it is only read by the request's id and asked to
		/// begin requests.
		/// </summary>
		private readonly Cache<TKey, TData> cache;
		private object dataObject;    
		private object dataList;
		private bool didParseObjectsToList;
		/// <summary>
		/// The first Parse sets this and nothing here clears it, so IsUpdateRequired stays false
		/// from then on and later completions without data still raise UpdateCompleted.
		/// </summary>
		private bool parseCompleted;
		private GenericParseDataAsListDelegate parseDataAsListHandler;

		public virtual object DataObject {
			set {
				this.dataObject = value;
			}
		}

		/// <summary>
		/// Without a parse handler, dataObject holds the raw TData, so this cast works only when
		/// TData is itself a TObject. A null value with a value-type TObject throws.
		/// </summary>
		public virtual TObject TypedObject {
			get{
				return (TObject)this.dataObject;
			}
		}

		private bool canRefresh;
		private ICacheRequest<TKey> cacheRequest;
		private GenericParseHandler parseHandler;
		private DataSourceUpdateCompletedEventHandler updateCompleted;
		private DataSourceUpdateFailedEventHandler updateFailed;
		private Action didStartParsing;
		private Action didStartUpdating;
		private NetworkRequest request;
		public virtual bool CanRefresh {
			set { this.canRefresh = value; }
		}

		public virtual ICacheRequest<TKey> CacheRequest {
			set {
				this.cacheRequest = value;
				// The request tells its handlers once it completes; the data it brought is then
				// in the cache under its id.
				var getRequest = value as CacheGetRequest<TKey>;
				// Only get requests are hooked; other request kinds are stored, but nothing here
				// reacts when they complete. If the cache has nothing under the id, data keeps its
				// default and HandleRequestCompleted skips the parse.
				if (getRequest != null)
					getRequest.Handle ((sender, e) => {
						TData data;
						this.cache.TryGetValue (value.ID, out data);
						this.HandleRequestCompleted (sender, new CacheRequestCompletedEventArgs<TKey> (value, null) { Response = data });
					});
			}
		}

		public virtual GenericParseHandler ParseHandler {
			set {
				this.parseHandler = value;
			}
		}

		public virtual GenericParseDataAsListDelegate ParseDataAsListDelegate {
			set {
				this.parseDataAsListHandler = value;
			}
		}
		public event DataSourceUpdateCompletedEventHandler UpdateCompleted {
			add {
				this.updateCompleted = (DataSourceUpdateCompletedEventHandler)Delegate.Combine(this.updateCompleted, value);
			}
			remove {
				this.updateCompleted = (DataSourceUpdateCompletedEventHandler)Delegate.Remove(this.updateCompleted, value);
			}
		}

		public event DataSourceUpdateFailedEventHandler UpdateFailed {
			add {
				this.updateFailed = (DataSourceUpdateFailedEventHandler)Delegate.Combine(this.updateFailed, value);
			}
			remove {
				this.updateFailed = (DataSourceUpdateFailedEventHandler)Delegate.Remove(this.updateFailed, value);
			}
		}

		public event Action DidStartParsing {
			add {
				this.didStartParsing = (Action)Delegate.Combine(this.didStartParsing, value);
			}
			remove {
				this.didStartParsing = (Action)Delegate.Remove(this.didStartParsing, value);
			}
		}

		public event Action DidStartUpdating {
			add {
				this.didStartUpdating = (Action)Delegate.Combine(this.didStartUpdating, value);
			}
			remove {
				this.didStartUpdating = (Action)Delegate.Remove(this.didStartUpdating, value);
			}
		}

		private GenericDataSource () : base ()
		{
		}
		internal GenericDataSource (Cache<TKey, TData> cacheInstance, ICacheRequest<TKey> cacheRequest) : this ()
		{
			this.cache = cacheInstance;          
			this.CacheRequest = cacheRequest;
		}

		/// <summary>
		/// This leaves the request null, so CacheRequest must be set before Update, which reads its
		/// ID.
		/// </summary>
		internal GenericDataSource (Cache<TKey, TData> cacheInstance) : this ()
		{
			this.cache = cacheInstance;          
		}

		/// <summary>
		/// The object of the last parse, the raw data when no parse handler is set.
		/// </summary>
		public object Result {
			get { return this.dataObject; }
		}

		/// <summary>
		/// True until the first parse has completed.
		/// </summary>
		public bool IsUpdateRequired {
			get { return !this.parseCompleted; }
		}

		public bool IsSwitchingDataSource {
			get { return false; }
		}

		/// <summary>
		/// The request fixes what is loaded, so there are no parameters to bind.
		/// </summary>
		public void BindValues ()
		{
		}

		/// <summary>
		/// The parse handlers map the data, so there is nothing left to map.
		/// </summary>
		public void MapValues ()
		{
		}

		public virtual void Update (bool forceRefresh = false)
		{
			TData result;

			// Cached data wins unless forceRefresh is true; in that case the source parses and
			// reports completion synchronously, inside this call.
			if (this.cache.TryGetValue (this.cacheRequest.ID, out result) && !forceRefresh) {
				this.Parse (result);
				this.FireUpdateComplete ();
				return;
			}

			if (this.cache.IsRequesting (this.cacheRequest.ID)) {
				this.cache.BeginRequest (this.cacheRequest);
				this.FireDidStartUpdating ();
				return;
			}

			// The result arrives later through the handler the CacheRequest setter registered,
			// which parses it and raises UpdateCompleted.
			this.cache.BeginRequest (this.cacheRequest);
			this.FireDidStartUpdating ();
		}

		private void Parse (TData result)
		{
			TObject parsedObject;

			if (this.didStartParsing != null)
				this.didStartParsing ();

			// With the list flag off, each parse replaces dataObject with the handler's object.
			// With it on, the object is appended to dataList, which must then already be a
			// List<TObject>.
			if (this.parseHandler != null) {                
				parsedObject = this.parseHandler (result);
				if (!this.didParseObjectsToList)
					this.dataObject = parsedObject;
				else {
					((List<TObject>)this.dataList).Add (parsedObject);
				}
			} else {
				this.dataObject = result;
			}

			// This list comes from the raw data, apart from the single-object parse, and replaces
			// any earlier list.
			if (this.parseDataAsListHandler != null) {
				this.dataList = this.parseDataAsListHandler (result);
			}
			this.parseCompleted = true;
		}


		private void FireUpdateFailed (object exception, ICacheRequest<TKey> cacheRequest)
		{
			if (this.updateFailed != null)
				this.updateFailed (this, new DataSourceUpdateFailedEventArgs (exception, cacheRequest));
		}

		protected void FireDidStartUpdating ()
		{
			if (this.didStartUpdating != null)
				this.didStartUpdating ();
		}

		private void FireUpdateComplete ()
		{
			if (this.updateCompleted != null)
				this.updateCompleted (this, new DataSourceUpdateCompletedEventArgs (this.dataObject, this.dataList, this.cacheRequest));
		}

		private void HandleRequestCompleted (object sender, CacheRequestCompletedEventArgs<TKey> e)
		{
			if (e.Response != null)
				this.Parse ((TData)e.Response);
			// Guarded by parseCompleted, so a first response with no data raises no event rather
			// than reporting an empty result.
			if (this.parseCompleted)
				this.FireUpdateComplete ();
		}

		private void HandleRequestFailed (object sender, CacheRequestCompletedEventArgs<TKey> e)
		{
			this.FireUpdateFailed (e.Exception, this.cacheRequest);
		}

		/// <summary>
		/// The error flag turns any use of this setter into a compile error.
		/// </summary>
		[Obsolete ("This request goes along with the old cache, and should not be used in this datasource.", true)]
		public NetworkRequest Request {
			set {
				this.request = value;
			}
		}

		internal delegate TObject GenericParseHandler (TData data);

		internal delegate object GenericParseDataAsListDelegate (TData data);
	}
}
