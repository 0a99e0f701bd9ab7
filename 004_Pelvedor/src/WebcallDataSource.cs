using System;
using System.Collections.Generic;
using System.Data;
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
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			remove
			{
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
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			remove
			{
			}
		}

		public event Action DidStartParsing
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			add
			{
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			remove
			{
			}
		}

		public event Action DidStartUpdating
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			add
			{
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			remove
			{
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
			: this()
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
		}

		/// <summary>
		/// Perform an update.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual void Update(bool forceRefresh = false)
		{
		}

		/// <summary>
		/// Receives a progress callback and an opaque userState. Any data the callback needs has to
		/// pass through userState.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void PerformUpdate(ProgressCallback progress, object userState)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void FireUpdateFailed(object exception)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void FireDidStartUpdating()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void FireUpdateComplete()
		{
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
