/*
 * Loads, orders and shows a widget's rows, and carries the data task down a tree of child widgets.
 * A widget either makes its own connector when its item is set or borrows the nearest parent's
 * through ActiveDataConnector. The public DataTask calls queue work on the main thread, where
 * AutoAssignDataSource wires the connector's events, refreshes it when needed and, when there is
 * no connector, hands the resolver to the children. When the source reports completion,
 * DataSourceUpdateCompleted settles the status, and HandleDataTaskCompleted rebinds and passes
 * completion to each child. HandleResult turns a fetched list into the widget's rows by sorting,
 * filtering, grouping and mirroring, in that order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Diagnostics;

using Foundation;
using UIKit;
using CoreGraphics;

using Pelvedor;
using TaskStatus = Pelvedor.WidgetTaskStatus;

namespace Pelvedor
{
    partial class DataWidgetBase<TObject> : WidgetBase, ISupportsDataTask, ISupportsRefresh
    {

        #region Fields



        /// <summary>
        /// These are set only through the write-only properties below, which rebind when the
        /// delegate changes; null means no filtering or grouping in HandleResult.
        /// </summary>
        Func<TObject, bool> filterExpression;
        Func<TObject, string> groupByExpression;
        /// <summary>
        /// Initialize and the bool constructor create this collection; HandleResult tolerates null,
        /// and SetDataSource creates it when it is still null.
        /// </summary>
        Collection<SortExpression<TObject>> sortExpressions;

        /// <summary>
        /// Returns the live list, not a copy; HandleResult assigns a new list instead of changing
        /// the old one, so a reference taken earlier keeps the previous rows.
        /// </summary>
        public IList<TObject> Data
        {
            get
            {
                return ds;
            }
        }

        /// <summary>
        /// These handler fields keep the exact delegate instances attached in WireDataSourceEvents,
        /// so UnwireDataSourceEvents can remove the same ones; a fresh lambda would not match the
        /// attached one.
        /// </summary>
        DataSourceUpdateCompletedEventHandler dataSourceUpdateCompletedHandler;

        // Connector of this widget itself, if it has one
        protected DataConnector<IDataSource> dataSource;

        // Component and lookup the widget's own connector was made from
        protected string dataSourceComponent;
        /// <summary>
        /// A non-null component or lookup marks the connector as the widget's own; only in that
        /// case does AutoAssignDataSource rewire and refresh it.
        /// </summary>
        protected string dataSourceLookup;

        // Frame the data is laid out in
        protected CGRect frame;

        // Resolver the events of the connector were wired with
        object dataSourceResolver;

        /// <summary>
        /// The DataTask entry points check this for Completed and replay completion instead of
        /// starting over.
        /// </summary>
        TaskStatus dataTaskStatus;
        /// <summary>
        /// This stays null on the normal path; only the bad-result branches of
        /// DataSourceUpdateCompleted set it, to a plain object passed in TaskEventArgs.
        /// </summary>
        object dataTaskResult;

        public TaskStatus DataTaskStatus
        {
            get
            {
                return dataTaskStatus;
            }
        }

        /// <summary>
        /// Setting the item gives the widget its own connector: the one registered for the item's
        /// widget and display, made for the item. A widget without one shares its parent's.
        /// </summary>
        public override ApplicationItem ApplicationItem
        {
            get
            {
                return base.ApplicationItem;
            }
            set
            {
                base.ApplicationItem = value;
                int weergave;
                // The widget id is read as an int display number, or 0 when it is not numeric: "3"
                // asks for the connector of display 3, and "main" for display 0.
                var type = value == null ? null : Widget.GetDataConnectorType(value.Widget, int.TryParse(value.WidgetId, out weergave) ? weergave : 0);
                // A missing or unsuitable type, or a null item, returns here and leaves any
                // connector made by an earlier assignment in place.
                if (type == null || !typeof(DataConnector<IDataSource>).IsAssignableFrom(type))
                {
                    return;
                }
                // The true argument allows the connector's non-public parameterless constructor to
                // be used.
                dataSource = (DataConnector<IDataSource>)Activator.CreateInstance(type, true);
                // A connector that already names itself keeps that name; otherwise it takes the
                // item's widget name.
                dataSource.ConnectorName = dataSource.ConnectorName ?? value.Widget;
                dataSource.ApplicationItem = value;
                if (dataSource is ISupportsApplicationItem)
                {
                    ((ISupportsApplicationItem)dataSource).ApplicationItem = value;
                }
                // These two assignments mark the connector as the widget's own for
                // AutoAssignDataSource.
                dataSourceComponent = value.Widget;
                dataSourceLookup = value.WidgetId;
            }
        }

        protected DataConnector<IDataSource> ActiveDataConnector
        {
            get
            {
                // The lookup is recursive. With a root R that holds a connector and a child C and
                // grandchild G that hold none, G asks C, C asks R, and G gets R's connector. The
                // walk stops with null at the first parent that is not a DataWidgetBase of the
                // same TObject.
                if (dataSource != null)
                {
                    return dataSource;
                }

                if (ParentViewController != null && ParentViewController is DataWidgetBase<TObject>)
                {
                    return ((DataWidgetBase<TObject>)ParentViewController).ActiveDataConnector;
                }

                return null;
            }
        }

        internal Func<TObject, bool> FilterExpression
        {
            set
            {
                // Compared by reference: assigning the same delegate does nothing, while a new
                // lambda, even one with the same body, triggers RebindData.
                if (filterExpression != value)
                {
                    filterExpression = value;
                    RebindData();
                }
            }
        }

        internal Func<TObject, string> GroupByExpression
        {
            set
            {
                // The same rule as for the filter applies: only a different delegate instance
                // rebinds.
                if (groupByExpression != value)
                {
                    groupByExpression = value;
                    RebindData();
                }
            }
        }

        /// <summary>
        /// Returns the live collection; expressions added to it are resolved on the next
        /// SetDataSource.
        /// </summary>
        internal Collection<SortExpression<TObject>> SortExpressions
        {
            get
            {
                return sortExpressions;
            }
        }

        // The collection of data this widget holds.
        private IList<TObject> ds = new List<TObject>();

        // Object used to synchronise access
        protected volatile object syncRoot = new object();

        // Data Source the widget is set to, if any
        protected IDataSource boundDataSource;
        #endregion


        #region Events

        // Occurs before the request and allow the launch to be cancelled
        protected event EventHandler<EventArgs> OnDataTaskInitialized;

        // Occurs when the data loading task is started
        protected event EventHandler<EventArgs> OnDataTaskStarted;

        // Occurs when the data loading task is finished
        protected event EventHandler<EventArgs> OnDataTaskCompleted;
        
        // Occurs when the data loading task failed
        protected event EventHandler<EventArgs> OnDataTaskFailed;

        // Occurs when a data source starts parsing retrieved content
        protected event EventHandler<EventArgs> OnDataSourceDidStartParsing;

        // Occurs when a data source will start updating
        protected event EventHandler<EventArgs> OnDataSourceDidStartUpdating;

        // Occurs when a data source has completed updating
        protected event EventHandler<EventArgs> OnDataSourceUpdateCompleted;

        // Occurs when an error is detected retrieving, parsing, extracting or binding the source data
        protected event EventHandler<UnhandledExceptionEventArgs> OnDataSourceUpdateFailed;

        private DataSourceUpdateFailedEventHandler dataSourceUpdateFailedHandler;
        #endregion

        #region Internal Methods


        /// <summary>
        /// Called from the DataTask entry points, from RebindData and from parent widgets.
        /// forceRefresh makes a widget with its own connector refresh even when its source reports
        /// no update needed. It also makes a widget without a connector complete and pass the task
        /// down; without force, such a widget does nothing.
        /// </summary>
        protected virtual void AutoAssignDataSource<TResult>(ResolveDataSource<TResult, TObject> resolveDataSource = null, bool forceRefresh = false)
        {

            // not going to touch designer
            if (LaunchHelper.MivoRioDesigner)
            {
                // In the designer preview no data is loaded, and the task keeps whatever status it
                // had.
                return;
            }

            // A null resolver is replaced by the nearest one kept by this widget or by a parent.
            resolveDataSource = ResolveGlobalDataSource<TResult, TObject>(resolveDataSource, this);

            DataConnector<IDataSource> dataSource = ActiveDataConnector;

            // does this one have new data connector?
            if (dataSource != null)
            {
                // This is true only when the ApplicationItem setter, or a subclass, filled the
                // component or lookup. A borrowed parent connector is therefore initialized here
                // but is neither rewired nor refreshed by this widget.
                bool existingSelfConnector = (dataSourceComponent != null || dataSourceLookup != null);
                // make sure the data source is initialized
                dataSource.InitializeDataSource();

                if (existingSelfConnector)
                {
                    // The old handlers are removed before new ones are added, so each event
                    // reaches this widget once; unwiring also binds and maps the own connector's
                    // values.
                    UnwireDataSourceEvents<TResult>();
                    // may need to rewire it to new one
                    WireDataSourceEvents(resolveDataSource);
                }


                // now check for update
                if (existingSelfConnector && (forceRefresh || dataSource.DataSource.IsUpdateRequired))
                {
                    UnwireDataSourceEvents<TResult>();
                    dataSource.RefreshDataSource();
                }

            }
            else
            {
                // Without a connector and without force, there is nothing to load.
                if (!forceRefresh) return;
                
                // headless widget will call their datasource task completed
                DataSourceUpdateCompleted(resolveDataSource);

                // Only children that have not completed are pushed on. The cast expects every
                // ISupportsDataTask child to be a DataWidgetBase of the same TObject and throws
                // otherwise.
                foreach (var widget in ChildViewControllers)
                {
                    if (!(widget is ISupportsDataTask) || ((ISupportsDataTask)widget).DataTaskStatus == TaskStatus.Completed) continue;

                    // still not complete, start refreshing/binding/completing
                    ((DataWidgetBase<TObject>)widget).AutoAssignDataSource(resolveDataSource, forceRefresh);
                }
            }

        }

        /// <summary>
        /// Builds the rows from a fetched list in four passes, each replacing ds with a new list:
        /// sort, filter, group, then mirror. Each pass reads the sort, filter and group settings as
        /// they stand at call time.
        /// </summary>
        protected virtual void HandleResult(IList<TObject> result)
        {
            // Leaves ds untouched when syncRoot is null; most handlers below open with the same
            // guard.
            if (syncRoot == null)
            {
                return;
            }

                // remove old data, it will be released with GC
                ds = result;

                // handle any custom processing
                if (SortExpressions != null && SortExpressions.Count > 0)
                {
                    // Each expression re-sorts the whole list. OrderBy is stable, so the last
                    // expression decides the final order and earlier ones only break its ties.
                    // Sorting by city and then by name gives rows ordered by name, with equal
                    // names still in city order.
                    foreach (SortExpression<TObject> sortExpression in SortExpressions)
                    {
                        // Expressions whose property SetDataSource never resolved are skipped.
                        if (sortExpression.SortProperty == null)
                        {
                            continue;
                        }

                        Debug.TraceUnformatted("Sorting List");

                        ds = ds.OrderBy(x => x, Comparer<TObject>.Create(delegate (TObject a, TObject b)
                        {
                            object v1 = sortExpression.SortProperty.Property.GetValue(a, null);
                            object v2 = sortExpression.SortProperty.Property.GetValue(b, null);

                            // A value that is null or not IComparable compares equal to anything,
                            // so such rows keep their relative order from before this pass.
                            if (!(v1 is IComparable) || !(v2 is IComparable))
                            {
                                return 0;
                            }

                            // Both values must be of types that compare with each other; comparing
                            // an int with a string makes CompareTo throw, and the sort fails with
                            // it.
                            return ((IComparable)v1).CompareTo((IComparable)v2);
                        })).ToList();
                    }
                }

                if (filterExpression != null)
                {
                    Debug.TraceUnformatted("Filtering List");

                    var res = new List<TObject>();
                    int countFiltered = 0;
                    // Matching items keep their current order; the count feeds the trace line, for
                    // example 10 -> 4 when four items match.
                    foreach (var item in ds)
                    {
                        if (filterExpression(item))
                        {
                            countFiltered++;
                            res.Add(item);
                        }
                    }
                    Debug.TraceUnformatted("Filter: {0} -> {1}", ds.Count, countFiltered);

                    ds = res;
                }

                // Groups are keyed by the expression's string result. A group's start is the index
                // of its first item, and its items are gathered from there by their own key. With a
                // key sequence of A,A,B,A, group A gets start 0 and count 3, so it picks up
                // indices 0,1,3 and the B item stays under B.
                if (groupByExpression != null)
                {
                    Debug.TraceUnformatted("Grouping List");

                    IList<DataGroup> rawGroup = new List<DataGroup>();
                    IList<DataGroup> itemGroups = new List<DataGroup>();

                    int dsCount = ds.Count;
                    for (int i = 0; i < dsCount; i++)
                    {
                        // group cell by first char only
                        // execute the group by expression

                        object obj = ds[i];
                        string firstChar;
                        try
                        {
                            // The key is any string the expression returns, and items with equal
                            // keys share a group. A throwing expression is rewrapped with its
                            // message and inner exception, and the error ends the whole pass.
                            firstChar = groupByExpression((TObject)obj);
                        }
                        catch (Exception e)
                        {
                            throw new Exception("Widget GroupBy user expression" + "!\nException: " + e.Message + "\nInner: " + e.InnerException, e);
                        }

                        // Groups are looked up by key among those met so far, so groups appear in
                        // the order of their first item.
                        DataGroup dataGroup = DataGroup.GetItemByKey(rawGroup, firstChar);

                        if (dataGroup == null)
                        {
                            dataGroup = DataGroup.CreateGroup(firstChar);
                            // start records the index of the group's first item in ds; the second
                            // pass scans from there.
                            dataGroup.start = (uint)i;
                            rawGroup.Add(dataGroup);
                        }
                        // groupCount counts the group's items. itemGroups[i] remembers the group
                        // of item i, so the second pass can pick items by reference.
                        ++dataGroup.groupCount;
                        itemGroups.Add(dataGroup);
                    }

                    // Adding Groups as listviewdatacell
                    IList<TObject> newOrderedDs = new List<TObject>();

                    foreach (var groupItem in rawGroup)
                    {

                        Type sampleObjType = typeof(TObject);

                        // The header row is the DataGroup itself converted to TObject.
                        // Convert.ChangeType returns it unchanged only when TObject is exactly
                        // DataGroup's type; otherwise DataGroup must be IConvertible, or an
                        // InvalidCastException is thrown.
                        TObject tgroupItem = (TObject)Convert.ChangeType(groupItem, sampleObjType);

                        newOrderedDs.Add(tgroupItem);

                        uint start = groupItem.start;
                        // For the keys A,A,B,A the result is: the A header, items 0, 1 and 3, then
                        // the B header and item 2. The list grows by one row per group.
                        for (int k = (int)start; k < dsCount; ++k)
                        {
                            if (itemGroups[k] == groupItem) newOrderedDs.Add(ds[k]);
                        }
                    }

                    ds = newOrderedDs;
                }



                // For mirrored layouts the row order is reversed and the frame width is made
                // negative.
                if (LaunchHelper.NeedsMirror)
                {
                    // Only a positive width is flipped, so running this again leaves a width of
                    // -320 at -320 instead of turning it back.
                    if (frame.Width > 0) frame.Width *= -1;
                    IList<TObject> dataSource = new List<TObject>();

                    // Rows [a,b,c] become [c,b,a]. With grouping, each header moves after its
                    // items, because it came first within its group.
                    for (int i = ds.Count - 1; i >= 0; i--)
                    {
                        dataSource.Add(ds[i]);
                    }

                    ds = dataSource;

                }
 

        }


        protected virtual void HookCustomHandlers()
        {
        }

        /// <summary>
        /// Resolves the sort properties, then queues HandleResult on the main thread, so the caller
        /// regains control before ds changes.
        /// </summary>
        protected virtual void SetDataSource(ICollection<TObject> data)
        {

            if (syncRoot == null)
            {
                return;
            }

                bool firstAssignment = false;
                // firstAssignment is true only while the collection is still null; Initialize and
                // the bool constructor each create it.
                if (sortExpressions == null)
                {
                    sortExpressions = new Collection<SortExpression<TObject>>();
                    firstAssignment = true;
                }

                SortExpression<TObject> defaultExpression = null;
                foreach (SortExpression<TObject> sortExpression in sortExpressions)
                {
                    if (sortExpression.IsDefaultSort)
                    {
                        defaultExpression = sortExpression;
                    }
                    else
                    {
                        // Non-default expressions are resolved by their sortPropertyKVP against ds
                        // as it was before this data arrived.
                        sortExpression.SortProperty = SortExpressionFactory<TObject>.CreateIndependentInstance(ds, sortExpression.sortPropertyKVP);
                    }
                }

                if (defaultExpression != null)
                {
                    if (firstAssignment)
                    {
                        ICollection<SortProperty<TObject>> sortProperties = SortExpressionFactory<TObject>.CreatePropertyInstances(data);
                        SortExpressionFactory<TObject>.TryApplyDefaultSort(sortProperties, sortExpressions);
                    }
                    else
                    {
                        // A later assignment resolves the default expression the same way, against
                        // the previous ds.
                        defaultExpression.SortProperty = SortExpressionFactory<TObject>.CreateIndependentInstance(ds, defaultExpression.sortPropertyKVP);
                    }
                }


                InvokeOnMainThread(() =>
                {
                    // HandleResult gets a copy of data, so later changes to the caller's
                    // collection do not reach ds.
                    HandleResult(data.ToList());
                    // This check runs after sorting, filtering and grouping, so a filter that
                    // removes every row also shows the warning.
                    if(ds.Count < 1){
                        UserMessage.ShowWarning("Content Unavailable", "We couldn't load data for this widget, please verify your connection and the backend configuration");
                    }
                });
            }





        /// <summary>
        /// Hooks this widget to the events of the active connector's data source; the resolver is
        /// kept for the widgets below that have none of their own.
        /// </summary>
        protected void WireDataSourceEvents<TResult>(ResolveDataSource<TResult, TObject> resolveDataSource = null)
        {
            DataConnector<IDataSource> dataConnector = ActiveDataConnector;

            if (dataConnector == null || dataConnector.DataSource == null)
            {
                return;
            }

            // ResolveGlobalDataSource finds the resolver stored here, even when it is null, for
            // child widgets. Wiring without a resolver therefore stops this widget from lending
            // one.
            dataSourceResolver = resolveDataSource;
            // The completed handler captures this call's resolver; a later wire with another
            // resolver builds new handlers.
            dataSourceUpdateCompletedHandler = (sender, e) => DataSourceUpdateCompleted(resolveDataSource);
            dataSourceUpdateFailedHandler = (sender, e) => DataSourceUpdateFailed(e);

            dataConnector.DataSource.DidStartParsing += DataSourceDidStartParsing;
            dataConnector.DataSource.DidStartUpdating += DataSourceDidStartUpdating;
            dataConnector.DataSource.UpdateCompleted += dataSourceUpdateCompletedHandler;
            dataConnector.DataSource.UpdateFailed += dataSourceUpdateFailedHandler;
        }

        /// <summary>
        /// The given resolver, else the one the nearest widget above was wired with; null when
        /// none has one.
        /// </summary>
        protected static ResolveDataSource<TResult, TItem> ResolveGlobalDataSource<TResult, TItem>(ResolveDataSource<TResult, TItem> resolveDataSource, DataWidgetBase<TItem> widget)
        {
            if (resolveDataSource != null)
            {
                return resolveDataSource;
            }

            // The walk starts with the widget itself and stops at the first parent that is not a
            // DataWidgetBase<TItem>. The as-cast skips a resolver stored for another TResult, so a
            // parent wired for IList<TItem> is passed over when a TItem resolver is asked for.
            for (var current = widget; current != null; current = current.ParentViewController as DataWidgetBase<TItem>)
            {
                var resolver = current.dataSourceResolver as ResolveDataSource<TResult, TItem>;
                if (resolver != null)
                {
                    return resolver;
                }
            }

            return null;
        }

        protected void UnwireDataSourceEvents<TResult>(ResolveDataSource<TResult, TObject> resolveDataSource = null)
        {
            if (syncRoot == null)
            {
                return;
            }


            DataConnector<IDataSource> dataConnector = ActiveDataConnector;

            if (dataConnector == null)
            {
                return;
            }

            // Removes the delegate instances stored by the last WireDataSourceEvents call.
            dataConnector.DataSource.DidStartParsing -= DataSourceDidStartParsing;
            dataConnector.DataSource.DidStartUpdating -= DataSourceDidStartUpdating;
            dataConnector.DataSource.UpdateCompleted -= dataSourceUpdateCompletedHandler;
            dataConnector.DataSource.UpdateFailed -= dataSourceUpdateFailedHandler;
            // Only the widget's own connector is bound and mapped here; a borrowed parent
            // connector is left as it is.
            if (dataSource != null)
            {
                dataSource.DataSource.BindValues();
                dataSource.DataSource.MapValues();
            }
        }

        private void DataSourceDidStartParsing()
        {
            if (syncRoot == null)
            {
                return;
            }

                if (OnDataSourceDidStartParsing != null)
                {
                    OnDataSourceDidStartParsing(this, EventArgs.Empty);
                }
        }

        private void DataSourceDidStartUpdating()
        {
            if (syncRoot == null)
            {
                return;
            }

                // The status becomes InProgress whenever the source starts updating, before the
                // handlers are told.
                dataTaskStatus = TaskStatus.InProgress;

                if (OnDataSourceDidStartUpdating != null)
                {
                    OnDataSourceDidStartUpdating(this, EventArgs.Empty);
                }
            }


        /// <summary>
        /// Runs when the source reports completion, and from DataTaskCompleted. It settles
        /// switching sources, passes the resolver down to children when there is no connector,
        /// checks the connector's result when there is no resolver, and finally marks the task
        /// completed.
        /// </summary>
        private void DataSourceUpdateCompleted<TResult>(ResolveDataSource<TResult, TObject> resolveDataSource=null, bool triggerCompletedEvent = true)
        {
            if (syncRoot == null)
            {
                // Unlike the other guards, this one still completes the task, queued on the main
                // thread.
                InvokeOnMainThread(() =>
                {
                    HandleDataTaskCompleted();

                    if (OnDataTaskCompleted != null)
                    {
                        OnDataTaskCompleted(this, EventArgs.Empty);
                    }
                });
                return;
            }

            // This is the active connector, so a connector borrowed from a parent is handled here
            // too.
            DataConnector<IDataSource> dataConnector = ActiveDataConnector;

                if (dataConnector != null)
                {
                    if (dataConnector.DataSource.IsSwitchingDataSource)
                    {
                    // While the source is switching, the call goes on only when the widget holds
                    // no rows and the result has at least one. With 5 rows already in ds it
                    // returns here, as it does for an empty or non-list result.
                    IList<TObject> result = dataConnector.DataSource.Result as IList<TObject>;


                    if (!(ds == null || ds.Count == 0) || (result == null || result.Count == 0))
                    {
                        return;
                    }


                    IList<TObject> oldResult = null;
                    if (oldResult != result)
                    {
                        // The status goes back to Unknown and the events are rewired around a
                        // fresh bind and map; the call then returns without completing the task.
                        dataTaskStatus = TaskStatus.Unknown;
                        UnwireDataSourceEvents<TResult>(resolveDataSource);
                        dataConnector.DataSource.BindValues();
                        dataConnector.DataSource.MapValues();

                        WireDataSourceEvents(resolveDataSource);

                        return;
                    }
                }

                    // Reached only when the source is not switching.
                    if (OnDataSourceUpdateCompleted != null)
                    {
                        OnDataSourceUpdateCompleted(this, EventArgs.Empty);
                    }
                }

            // The resolver is looked up only after the connector step, starting from this widget
            // and moving up.
            resolveDataSource = ResolveGlobalDataSource<TResult, TObject>(resolveDataSource, this);



            // bind done, data is ready to be used to databind or to be passed down to a child widget
            if (resolveDataSource != null)
            {
                if (dataConnector != null)
                {

                    if (dataConnector.DataSource.IsSwitchingDataSource)
                    {
                        IList<TObject> result = dataConnector.DataSource.Result as IList<TObject>;


                        if (!(ds == null || ds.Count == 0) || (result == null || result.Count == 0))
                        {
                            return;
                        }


                        dataTaskStatus = TaskStatus.Unknown;
                        UnwireDataSourceEvents<TResult>(resolveDataSource);
                        dataConnector.DataSource.BindValues();
                        dataConnector.DataSource.MapValues();

                        WireDataSourceEvents(resolveDataSource);


                        foreach (var widget in ChildViewControllers)
                        {
                            if (!(widget is ISupportsDataTask)) continue;

                            // assign the current data source to the widget if it doesn't have one or if we refresh the widget
                            DataWidgetBase<TObject> dataTaskWidget = ((DataWidgetBase<TObject>)widget);

                            dataTaskWidget.dataTaskStatus = TaskStatus.Unknown;
                            dataTaskWidget.AutoAssignDataSource(resolveDataSource, true);
                        }


                    }

                    // notify of new data

                    if (OnDataSourceUpdateCompleted != null)
                    {
                        OnDataSourceUpdateCompleted(this, EventArgs.Empty);
                    }


                }
                // get to children if be any
                else
                {
                    // Without a connector, the resolver is handed to every data child. Because
                    // force is off, a child without a connector of its own returns at once.
                    foreach (var widget in ChildViewControllers)
                    {
                        if (!(widget is ISupportsDataTask)) continue;

                        // assign the current data source to the widget if it doesn't have one or if we refresh the widget
                        DataWidgetBase<TObject> dataTaskWidget = ((DataWidgetBase<TObject>)widget);
                        dataTaskWidget.AutoAssignDataSource(resolveDataSource);
                    }
                }

            }
            else
            {

                if (dataConnector != null)
                {
                    // With no resolver, the connector's result is checked item by item when it is
                    // an IList<TObject>.
                    var connectorResult = dataConnector.DataSource.Result as IList<TObject>;
                    // could be an actual data source, without requested type

                    if (connectorResult != null)
                    {
                        int dataConnectorResultCount;

                        try
                        {
                            dataConnectorResultCount = connectorResult.Count;
                        }
                        catch (Exception e)
                        {
                            // If reading Count throws, the task is still completed with a plain
                            // object as its result before the error is rethrown, wrapped with the
                            // connector's name.
                            var result = new object();
                            dataTaskResult = result;
                            HandleDataTaskCompleted();

                            if (OnDataTaskCompleted != null)
                            {
                                OnDataTaskCompleted(this, new TaskEventArgs(dataTaskResult));
                            }
                            throw new Exception(
                                string.Format("{0}: Data Source connector {1} returned a bad result: ", GetType().Name,
                                    dataConnector.ConnectorName) + e.Message, e);
                        }

                        for (var index = 0; index < dataConnectorResultCount; ++index)
                        {
                            var item = connectorResult[index];
                            TObject source;
                            try
                            {
                                source = item;
                            }
                            catch (Exception e)
                            {
                                var result = new object();
                                dataTaskResult = result;

                                HandleDataTaskCompleted();

                                if (OnDataTaskCompleted != null)
                                {
                                    OnDataTaskCompleted(this, new TaskEventArgs(dataTaskResult));
                                }
                                throw new Exception("Data connector returned a bad result, " + item.GetType().Name + " to " + typeof(TObject).Name, e);
                            }

                            // A non-null item lets the check move on to the next one.
                            if (source != null)
                                continue;

                            NotSupportedException e1 = new NotSupportedException(string.Format(
                                "Widget of type {0} connected to a data source {1} was supposed to get a {2} object but received a {3}",
                                    GetType().Name, dataConnector.DataSource.GetType().Name, typeof(TResult).Name, item.GetType().Name));

                            var result1 = new object();
                            dataTaskResult = result1;
                            HandleDataTaskCompleted();

                            if (OnDataTaskCompleted != null)
                            {
                                OnDataTaskCompleted(this, new TaskEventArgs(dataTaskResult));
                            }
                            throw new InvalidCastException(e1.Message, e1);
                        }
                    }

                }




            }


            // we are done working with the data, tell the widget task we are completed


            if (triggerCompletedEvent)
            {
                // HandleDataTaskCompleted raises OnDataTaskCompleted itself with empty arguments,
                // so handlers hear it twice here, the second time with dataTaskResult.
                HandleDataTaskCompleted();

                if (OnDataTaskCompleted != null)
                {
                    OnDataTaskCompleted(this, new TaskEventArgs(dataTaskResult));
                }
            }
        }

        /// <summary>
        /// Handles the source's UpdateFailed: removes the handlers, marks this widget and every
        /// data child failed, then raises OnDataTaskFailed with the failure in TaskEventArgs.
        /// HandleDataTaskFailed raises the same event once before that, with empty arguments.
        /// </summary>
        private void DataSourceUpdateFailed(object exception)
        {
            if (syncRoot == null)
            {
                return;
            }

                UnwireDataSourceEvents<object>();

                // if the data fails but we arent' really switching, then just kill everything
                HandleDataTaskFailed();

                if (OnDataTaskFailed != null)
                {
                    OnDataTaskFailed(this, new TaskEventArgs(exception));
                }
            }

        #endregion

        #region Public Methods


        /// <summary>
        /// Queued on the main thread. Exceptions inside are swallowed, so a failure leaves the
        /// status as it was set before the throw.
        /// </summary>
        public void DataTaskInitialized()
        {

            InvokeOnMainThread(delegate
            {
                try
                {

                    // A widget that has already completed replays completion instead of loading
                    // again, and that replay also reaches its children.
                    if(dataTaskStatus == TaskStatus.Completed){
                        DataTaskCompleted();
                        return;
                    }

                    dataTaskStatus = TaskStatus.Initialized;

                    // No force: a widget with its own connector refreshes only when its source
                    // reports that an update is required.
                    AutoAssignDataSource<TObject>(null, false);

                    if (OnDataTaskInitialized != null)
                    {
                        OnDataTaskInitialized(this, EventArgs.Empty);
                    }
                }
                catch (Exception)
                {

                }

            });

        }

        /// <summary>
        /// Has the same shape as DataTaskInitialized, but marks the task Started and forces the
        /// load.
        /// </summary>
        public void DataTaskStarted()
        {

            InvokeOnMainThread(delegate
            {
                try
                {

                if (dataTaskStatus == TaskStatus.Completed)
                {
                    DataTaskCompleted();
                    return;
                }

                    dataTaskStatus = TaskStatus.Started;

                    // With force, the own connector refreshes even when up to date, and a widget
                    // without one completes at once and pushes the task into unfinished children.
                    AutoAssignDataSource<TObject>(null, true);

                    if (OnDataTaskStarted != null)
                    {
                        OnDataTaskStarted(this, EventArgs.Empty);
                    }
                }
                catch (Exception)
                {

                }

            });
        }

        /// <summary>
        /// Queued on the main thread, with the resolver found from this widget's parents.
        /// Exceptions are swallowed here, including the bad-result ones thrown by
        /// DataSourceUpdateCompleted.
        /// </summary>
        public void DataTaskCompleted()
        {

            InvokeOnMainThread(delegate
            {
                try
                {

                    DataSourceUpdateCompleted<TObject>(null, true);

                }
                catch (Exception)
                {

                }

            });
        }

        /// <summary>
        /// Completion moves down the tree: each data child gets DataTaskCompleted, which queues its
        /// own main-thread run, so children finish after this call returns.
        /// </summary>
        internal virtual void HandleDataTaskCompleted()
        {
            dataTaskStatus = TaskStatus.Completed;

            RebindData();

            foreach (var widget in ChildViewControllers)
            {
                if (!(widget is ISupportsDataTask)) continue;

                // tell the widget the task is completed
                DataWidgetBase<TObject> dataTaskWidget = ((DataWidgetBase<TObject>)widget);
                dataTaskWidget.DataTaskCompleted();
            }

            if (OnDataTaskCompleted != null)
            {
                OnDataTaskCompleted(this, EventArgs.Empty);
            }

        }

        /// <summary>
        /// Works like completion, sending DataTaskFailed to every data child whatever its own
        /// status.
        /// </summary>
        internal virtual void HandleDataTaskFailed()
        {
            dataTaskStatus = TaskStatus.Failed;
            RebindData();

            foreach (var widget in ChildViewControllers)
            {
                if (!(widget is ISupportsDataTask)) continue;

                // tell the widget the task has failed
                DataWidgetBase<TObject> dataTaskWidget = ((DataWidgetBase<TObject>)widget);
                dataTaskWidget.DataTaskFailed();
            }

            if (OnDataTaskFailed != null)
            {
                OnDataTaskFailed(this, EventArgs.Empty);
            }
        }




        /// <summary>
        /// Queued on the main thread; unlike the other entry points, this one does not catch
        /// exceptions.
        /// </summary>
        public void DataTaskFailed()
        {

            InvokeOnMainThread(delegate
            {
                HandleDataTaskFailed();
            });
        }


        /// <summary>
        /// Loads the data again from the active connector's source, bypassing what is kept.
        /// </summary>
        public virtual void RefreshData()
        {
            // The active connector may be a parent's, so a child without its own connector
            // refreshes the parent's source.
            DataConnector<IDataSource> dataSource = ActiveDataConnector;
            if (dataSource != null)
            {
                dataSource.RefreshDataSource();
            }
        }


        /// <summary>
        /// Does nothing without a connector. Otherwise it queues an initialize, bind and map of the
        /// connector, followed by an unforced AutoAssignDataSource, and swallows any exceptions.
        /// </summary>
        public virtual void RebindData()
        {
            DataConnector<IDataSource> dataSource = ActiveDataConnector;

            if(dataSource == null){
                return; // we don't have a dataconnector, just design update view bindings
            }

            InvokeOnMainThread(delegate
            {

                try
                {

                dataSource.InitializeDataSource();
                    dataSource.DataSource.BindValues();
                    dataSource.DataSource.MapValues();
                    AutoAssignDataSource<TObject>(null);

                }
                catch (Exception)
                {

                }

            });
        }




        #endregion

        /// <summary>
        /// Neither this constructor nor the pointer one creates sortExpressions; Initialize does.
        /// </summary>
        public DataWidgetBase()
        {
        }

        public DataWidgetBase(nint ptr) : base(ptr)
        {
        }

        /// <summary>
        /// Replaces the sort collection with an empty one after the base setup, dropping any
        /// expressions added before.
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();
            sortExpressions = new Collection<SortExpression<TObject>>();
        }

        public DataWidgetBase(bool enableScrollView) : base(enableScrollView){
            sortExpressions = new Collection<SortExpression<TObject>>();
        }

        private DataWidgetBase<TObject> currentDataWidget;

        /// <summary>
        /// The widget whose data this screen shows (the list a detail was opened from); the widget
        /// itself unless one is set.
        /// </summary>
        internal DataWidgetBase<TObject> CurrentDataWidget
        {
            // A widget that has been set is returned as it is; setting null goes back to the
            // widget itself.
            get { return currentDataWidget ?? this; }
            set { currentDataWidget = value; }
        }

        /// <summary>
        /// The items of the widget's data in their order; empty before the data arrives.
        /// </summary>
        internal List<TObject> CurrentCollection
        {
            // Returns a copy, so changing it leaves Data untouched.
            get { return Data != null ? new List<TObject>(Data) : new List<TObject>(); }
        }

        /// <summary>
        /// The content the widget's child items are looked up for (ApplicationItem.ChildrenLookup).
        /// </summary>
        protected TObject[] childDataContext;

        /// <summary>
        /// Shows the items a list data source fetched (see ListDataSource), with the title and
        /// detail of each row where given.
        /// </summary>
        internal virtual void ShowListData(IList<TObject> data, Func<TObject, string> title, Func<TObject, string> detail)
        {
            HandleResult(data);
        }

        /// <summary>
        /// Sets the screen up to hear the updates of its data source.
        /// </summary>
        protected void SetUpForDataSourceUpdate()
        {
            // Wires for IList<TObject> results with no resolver, which clears the resolver this
            // widget lends to its children.
            WireDataSourceEvents<IList<TObject>>();
        }

        /// <summary>
        /// Lays the screen out again for the data it has now.
        /// </summary>
        protected void UpdateForm()
        {
            // SetNeedsLayout marks the view, and LayoutIfNeeded then runs the layout pass at once
            // instead of on the next update cycle.
            View.SetNeedsLayout();
            View.LayoutIfNeeded();
        }

        /// <summary>
        /// The place of the item shown among the widget's rows.
        /// </summary>
        internal int ItemIndex { get; set; }

        /// <summary>
        /// Raised when the screen asks for the next page of rows.
        /// </summary>
        internal event EventHandler LoadNext;

        internal void RaiseLoadNext()
        {
            // With no subscriber, nothing happens.
            LoadNext?.Invoke(this, EventArgs.Empty);
        }
    }
}
