using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Net;
using Pelvedor.DataModel;
using Pelvedor.Services;
using System.Threading;
using System.Runtime.CompilerServices;

namespace Pelvedor
{
	/// <summary>
	/// Handles data sources that are accessed over a web call
	/// </summary>
	internal class WebcallDataSource : IDataSource
	{
		/// <summary>
		/// Resolved once in the private constructor and readonly afterwards. Every public
		/// constructor chains to that constructor, so an instance never exists without an attempt
		/// to resolve it.
		/// </summary>
		private readonly Services.IApplicationService applicationService;

		private List<string> primaryKeys;

		///  <summary>
		///  Signifies that the caller is capable of redrawing at any time.
		///  </summary>
		public bool CanRefresh
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_canRefresh = value;
			}
		}

		/// <summary>
		/// Sets the data object for the data source.
		/// </summary>
		/// <value>The data object.</value>
		public object DataObject
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_dataObject = value;
			}
		}
  
		/// <summary>
		/// Sets the name of the static XML file used to store data.
		/// </summary>
		/// <value>Name of the file.</value>
		internal string FileName
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_filename = value;
			}
		}

		/// <summary>
		/// Sets the get command delegate.
		/// </summary>
		internal Func<string> GetCommand
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_getCommand = value;
			}
		}

		/// <summary>
		/// Sets the name of the table.
		/// </summary>
		internal string TableName
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_tableName = value;
			}
		}

		/// <summary>
		/// True if we are to skip performing the merge between the new data and existing data.
		/// </summary>
		internal bool SkipMerge
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_skipMerge = value;
			}
		}

		///  <summary>
		///  Called just after the dataset is returned but before parsing. This is a more
		///  accurate way to do this than using the UpdateSucceeded delegate.
		///  </summary>
		internal Action<WebcallDataSource, DataSet> PreProcessDataSetHandler
		{
			// Runs on the returned DataSet before parsing, while PostProcessDataSetHandler runs
			// after parsing and before the bound object refreshes. Work that needs raw data
			// belongs here, and work that needs parsed rows belongs in the post handler.
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_preDataSetHandler = value;
			}
		}

		///  <summary>
		///  Called just after the dataset has been parsed but before a refresh occurs on the 
		///  object to which this dataset will be bound.
		///  </summary>
		internal Action<WebcallDataSource, DataSet> PostProcessDataSetHandler
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_postDataSetHandler = value;
			}
		}

		/// <summary>
		/// Gets the list of primary keys.
		/// </summary>
		internal List<string> PrimaryKeys
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		/// <summary>
		/// Sets the request timeout.
		/// </summary>
		internal TimeSpan Timeout
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				timeout = value;
			}
		}

		/// <summary>
		/// Raised when an update is completed.
		/// </summary>
		public event DataSourceUpdateCompletedEventHandler UpdateCompleted
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			add
			{
				updateCompleted += value;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			remove
			{
				updateCompleted -= value;
			}
		}

		/// <summary>
		/// Raised when an update fails.
		/// </summary>
		public event DataSourceUpdateFailedEventHandler UpdateFailed
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			add
			{
				updateFailed += value;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			remove
			{
				updateFailed -= value;
			}
		}

		public event Action DidStartParsing
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			add
			{
				didStartParsing += value;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			remove
			{
				didStartParsing -= value;
			}
		}

		public event Action DidStartUpdating
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			add
			{
				didStartUpdating += value;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			remove
			{
				didStartUpdating -= value;
			}
		}

		/// <summary>
		/// The data object of the last update; null before the first one.
		/// </summary>
		public object Result
		{
			get { return _dataObject; }
		}

		public bool IsUpdateRequired
		{
			get { return _dataObject == null; }
		}

		public bool IsSwitchingDataSource
		{
			get { return false; }
		}

		/// <summary>
		/// A web call takes no bound parameters, so there is nothing to bind or map.
		/// </summary>
		public void BindValues()
		{
		}

		public void MapValues()
		{
		}

		/// <summary>
		/// Creates a new instance of the <see cref="WebcallDataSource"/> class.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private WebcallDataSource()
		{
			// Both public constructors call this() first, so the service is resolved before their
			// own bodies run. While the service is not registered it stays null.
			applicationService = IoC.ServiceLocator.Get<Services.IApplicationService>();
		}

		/// <summary>
		/// Creates a new instance of the <see cref="WebcallDataSource"/> class.
		/// </summary>
		/// <param name="getCommand">Command delegate.</param>
		/// <param name="tableName">Table name.</param>
		/// <param name="filename">File name.</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public WebcallDataSource(Func<string> getCommand, string tableName, string filename)
			: this(getCommand, tableName, filename, false)
		{
		}

		/// <summary>
		/// Creates a new instance of the <see cref="WebcallDataSource"/> class.
		/// </summary>
		/// <param name="getCommand">Command delegate.</param>
		/// <param name="tableName">Table name.</param>
		/// <param name="filename">File name.</param>
		/// <param name="skipMerge">True to skip doing a merge with the datasource to determine
		/// which data to update. Set to true if you always want to do a full update and don't
		/// want to use the default merge implementation.</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public WebcallDataSource(Func<string> getCommand, string tableName, string filename, bool skipMerge)
			: this()
		{
			_getCommand = getCommand;
			_tableName = tableName;
			_filename = filename;
			_skipMerge = skipMerge;
			PrimaryKeys = primaryKeys = new List<string>();
		}

		/// <summary>
		/// Perform an update.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual void Update(bool forceRefresh = false)
		{
			if (!forceRefresh && _dataObject != null)
			{
				FireUpdateComplete();
				return;
			}
			PerformUpdate(null, null);
		}

		/// <summary>
		/// Receives a progress callback and an opaque userState. Any data the callback needs has to
		/// pass through userState.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void PerformUpdate(ProgressCallback progress, object userState)
		{
			FireDidStartUpdating();
			// The rows kept in the file: the answer is merged into them (unless SkipMerge), and with
			// them only the rows changed since the file was written are asked for.
			var path = Path.Combine(ContextService.Context.CacheLocation, _filename);
			DataSet kept = null;
			if (File.Exists(path))
			{
				kept = new DataSet();
				kept.ReadXml(path, XmlReadMode.ReadSchema);
			}
			var url = LaunchHelper.PortalUrl + _getCommand();
			if (kept != null && !_skipMerge)
				url += (url.Contains("?") ? "&" : "?") + "since=" + Uri.EscapeDataString(File.GetLastWriteTimeUtc(path).ToString("o"));
			DataSet result;
			try
			{
				var request = (HttpWebRequest)WebRequest.Create(url);
				if (timeout > TimeSpan.Zero)
					request.Timeout = (int)timeout.TotalMilliseconds;
				result = new DataSet();
				using (var response = request.GetResponse())
					result = SyndicationDataSet.Read(response.GetResponseStream(), _tableName);
			}
			catch (Exception ex)
			{
				// Offline the kept rows are shown, and the failure is reported.
				if (kept != null && _dataObject == null)
					_dataObject = kept.TableDeserialize<CMSList>();
				FireUpdateFailed(ex);
				return;
			}
			if (kept != null && !_skipMerge)
			{
				var table = kept.Tables[_tableName];
				if (table != null && primaryKeys.Count > 0)
					table.PrimaryKey = primaryKeys.Select(k => table.Columns[k]).ToArray();
				kept.Merge(result, false, MissingSchemaAction.Add);
				result = kept;
			}
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			result.WriteXml(path, XmlWriteMode.WriteSchema);
			if (_preDataSetHandler != null)
				_preDataSetHandler(this, result);
			if (didStartParsing != null)
				didStartParsing();
			_dataObject = result.TableDeserialize<CMSList>();
			if (_postDataSetHandler != null)
				_postDataSetHandler(this, result);
			FireUpdateComplete();
		}

		/// <summary>
		/// The text the source holds (a JSON object); null when it holds none or other data.
		/// </summary>
		internal string Data { get { return _dataObject as string; } }

		internal bool Loaded { get { return _dataObject != null; } }

		/// <summary>
		/// The app's data source of that name, read through its Url; null when the app has none.
		/// </summary>
		internal WebcallDataSource FindDataSource(string name)
		{
			var item = IoC.ServiceLocator.Get<ApplicationContext>()?.Application?.Items?
				.Where(i => i.DataSources != null).SelectMany(i => i.DataSources).FirstOrDefault(i => i.Name == name);
			return item == null ? null : new WebcallDataSource(() => item["Url"], name, name + ".xml");
		}

		/// <summary>
		/// Hooks (or with unhook, unhooks) the handlers: failed on a failed update, then loaded and
		/// changed, in that order, on each completed one.
		/// </summary>
		internal void HookEvents(bool unhook, DataSourceUpdateFailedEventHandler failed, Action loaded, Action changed)
		{
			DataSourceUpdateCompletedEventHandler completed = (sender, e) => { loaded(); changed(); };
			if (unhook) {
				updateFailed -= failed;
				updateCompleted = null;
				return;
			}
			updateFailed += failed;
			updateCompleted += completed;
		}

		/// <summary>
		/// Loads the data afresh for another item.
		/// </summary>
		internal void UpdateData(ApplicationItem item)
		{
			_dataObject = null;
			Update(true);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void FireUpdateFailed(object exception)
		{
			if (updateFailed != null)
				updateFailed(this, new UnhandledExceptionEventArgs(exception, false));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void FireDidStartUpdating()
		{
			if (didStartUpdating != null)
				didStartUpdating();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void FireUpdateComplete()
		{
			if (updateCompleted != null)
				updateCompleted(this, EventArgs.Empty);
		}

		/// <summary>
		/// The true argument makes any reference to this setter a compile error rather than a
		/// warning. Old callers must delete the assignment; they cannot keep it and ignore a
		/// warning.
		/// </summary>
		[Obsolete("The network request will be ignored and is here because of legacy code", true)]
		public NetworkRequest Request
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		private NetworkRequest _request;
		private bool _canRefresh;
		private object _dataObject;
		private string _filename;
		private string _tableName;
		private bool _skipMerge;

		private Func<string> _getCommand;
		private TimeSpan timeout;

		/// <summary>
		/// These two handlers and the event fields below are the backing stores for the write-only
		/// properties and custom event accessors above.
		/// </summary>
		private Action<WebcallDataSource, DataSet> _preDataSetHandler;
		private Action<WebcallDataSource, DataSet> _postDataSetHandler;
		private DataSourceUpdateCompletedEventHandler updateCompleted;
		private DataSourceUpdateFailedEventHandler updateFailed;

		private Action didStartUpdating;
		private Action didStartParsing;
	}
}
