/*
 * A data list source whose rows come from the device's store: the computed tables of one
 * AMWebservice, filtered to the primary data table. Update first rebuilds from what is already
 * stored, then asks the web service's connector to refresh on a background task. The web service's
 * success, failure, timer and next-page events rebuild the data object and raise UpdateCompleted
 * or UpdateFailed. IsUpdating stays true from Update until one of those two is raised. Paging is
 * allowed only while the web service's Next is a URL, and LoadMoreData requests the next page only
 * after the portal answers.
 */
using System;
using System.Threading.Tasks;
using Pelvedor.DataModel;
using Pelvedor.Services;
using Pelvedor.UIComponents;
using Pelvedor.Widgets.DataList;
using UIKit;
using Foundation;

namespace Pelvedor.Widgets
{
    [Preserve(AllMembers = true)]
    internal class DLDataSource : DLDataContainer, ICanLoadMoreData
    {
        private readonly IExternalCMSDataService externalDataService;
        private readonly IApplicationService applicationService;

        /// <summary>
        /// Set by FireUpdateCompleted from Webservice.Next; set to false whenever paging or a
        /// rebuild fails.
        /// </summary>
        private bool canLoadMoreData;
        /// <summary>
        /// Number of primary-table rows whose value is a DataObject, recounted on each rebuild.
        /// </summary>
        private int currentItemCount;

        private AMWebservice webservice;
        private bool reverse;
        private bool webserviceEventsWired;
        private Action fireDidStartParsing;
        private Action fireDidStartUpdating;
        private DataSourceUpdateCompletedEventHandler updateCompletedWrapped;
        private DataSourceUpdateFailedEventHandler updateFailedWrapped;

        /// <summary>
        /// These events store their handlers in the private delegates below, so they fire only
        /// through FireUpdateCompleted, FireUpdateFailed and Update.
        /// </summary>
        public override event Action DidStartParsing
        {
            add { fireDidStartParsing += value; }
            remove { fireDidStartParsing -= value; }
        }
        public override event Action DidStartUpdating
        {
            add { fireDidStartUpdating += value; }
            remove { fireDidStartUpdating -= value; }
        }

        public override event DataSourceUpdateCompletedEventHandler UpdateCompleted
        {
            add { updateCompletedWrapped += value; }
            remove { updateCompletedWrapped -= value; }
        }

        public override event DataSourceUpdateFailedEventHandler UpdateFailed
        {
            add { updateFailedWrapped += value; }
            remove { updateFailedWrapped -= value; }
        }

        public event EventHandler HasMoreDataChanged;

        public override bool CanRefresh
        {
            get { return true; }
        }

        internal Guid PrimaryDataTableId { get; private set; }
        internal AMWebservice Webservice { get; private set; }
        internal bool IsUpdating { get; private set; }

        /// <summary>
        /// The rows the list shows: those of the primary table in the data object, one content item
        /// a row with the row's values as its fields.
        /// </summary>
        internal override System.Collections.Generic.IList<CMSListContent> UnGroupedResult
        {
            // Returns an empty list while no data object has been built. Tables are matched by the
            // Id of a StoredDataTable built from the table's name, not by the name itself.
            get
            {
                var rows = new System.Collections.Generic.List<CMSListContent>();
                foreach (var table in dataObject == null ? new System.Collections.Generic.Dictionary<string, object>() : ((DataObject)dataObject).Elements)
                {
                    if (new StoredDataTable(table.Key).Id != PrimaryDataTableId)
                        continue;
                    foreach (var dataRow in (System.Collections.Generic.List<DataObjectItem>)table.Value)
                    {
                        var row = new CMSListContent();
                        foreach (var column in ((DataObject)dataRow.ItemValue).Elements)
                            if (!(column.Value is DBNull))
                                row[column.Key] = column.Value;
                        // Name is null when the row has no "Name" column or its value is not a
                        // string.
                        row.Name = row["Name"] as string;
                        rows.Add(row);
                    }
                }
                return rows;
            }
        }

        internal DLDataSource(Guid webserviceId, Guid primaryDataTableId)
        {
            PrimaryDataTableId = primaryDataTableId;

            FindWebservice(webserviceId);
        }

        /// <summary>
        /// Looks in the active application item's document; throws when no AMWebservice has that
        /// id, so a DLDataSource never exists without one.
        /// </summary>
        private void FindWebservice(Guid webserviceId)
        {
            if (Webservice != null)
            {
                return;
            }

            if (Webservice == null)
            {
                Webservice = ((AppDelegate)UIApplication.SharedApplication.Delegate).ActiveApplicationItem.Document.FindInstance(webserviceId) as AMWebservice;
            }

            if (Webservice == null)
            {
                throw new Exception("Could not find the Webservice!, webserviceId:" + webserviceId + ", WebserviceValid: " + (Webservice == null));
            }
        }

        /// <summary>
        /// Called on every Update; handlers are added only on the first call.
        /// </summary>
        private void WireWebserviceEvents()
        {
            // Handlers are attached only on the first call, so repeated Updates don't run each
            // event handler twice.
            if (webserviceEventsWired)
            {
                return;
            }
            webserviceEventsWired = true;

            Webservice.OnSuccess += HandleWebserviceOnSuccess;
            Webservice.OnNextPageAvailable += HandleWebServiceNextPageAvailable;
            Webservice.OnNextPageFailed += HandleWebServiceNextPageFailed;
            Webservice.OnFailed += HandleWebserviceOnFailure;
            // On the web service's auto-refresh timer the rows are rebuilt from the store and
            // UpdateCompleted is raised, without a new call.
            Webservice.AutoRefreshableTimerTimeout += (sender, e) =>
            {
                UpdateDataObjectFromResult();
                FireUpdateCompleted();
            };
        }

        public override void Update(bool forceRefresh = false)
        {
            // A second Update during a running one is ignored, until FireUpdateCompleted or
            // FireUpdateFailed clears the flag.
            if (IsUpdating)
            {
                return;
            }

            IsUpdating = true;

            // Rebuilds from the stored data at once without raising UpdateCompleted, so IsUpdating
            // stays set for the background work.
            UpdateDataObjectFromResult(false);

            Action executeOnConnector = () =>
            {
              try
              {
                var dataConnector = Webservice.DataConnector;

                WireWebserviceEvents();

                if (fireDidStartUpdating != null)
                {
                    fireDidStartUpdating();
                }

                dataConnector.Webservice = Webservice;
                // Without forceRefresh, the cached response is first handed to the active item's
                // data source, which must be an ICCDataSource.
                if (forceRefresh == false)
                {
                    (((AppDelegate)UIApplication.SharedApplication.Delegate).ActiveApplicationItem.DataSource as ICCDataSource).ProcessCachedResponse(dataConnector);
                }

                // The connector's Reverse is called only when the web service may go beyond its
                // cache.
                if (!Webservice.UseCacheOnly)
                {
                    Webservice.DataConnector.Reverse();
                }
              }
              catch (Exception ex)
              {
                // Any failure on the background task ends the update through UpdateFailed, which
                // also clears IsUpdating.
                FireUpdateFailed(ex);
              }
            };

            new TaskFactory().StartNew(executeOnConnector);
        }

        void HandleWebServiceNextPageFailed(object sender, AMWebserviceOnFailedEventArgs e)
        {
            // After a failed page no more pages are offered until a later update completes.
            canLoadMoreData = false;

            FireUpdateFailed(e.Exception);
        }

        /// <summary>
        /// Disposes and replaces the data object with a new root. Each computed table of the web
        /// service that has rows is added under its table name. fireCompleted is false only for the
        /// first rebuild in Update.
        /// </summary>
        private void UpdateDataObjectFromResult(bool fireCompleted = true)
        {
            try
            {
                currentItemCount = 0;

                if (dataObject != null)
                {
                    dataObject.Dispose();
                    dataObject = null;
                }

                dataObject = new DataObject(WXConstants.ROOT_ELEMENT_NAME, WXConstants.ROOT_ELEMENT_NAME);

                using (var storageStack = StorageStack.ForReading())
                {
                    foreach (var dataTable in storageStack.Context.GetComputedDataTableDefinitions(Webservice))
                    {
                        var dataRows = storageStack.Context.GetComputedDataTableSource(dataTable);

                        // Tables whose computed source is null are left out of the data object.
                        if (dataRows == null)
                        {
                            continue;
                        }
                        if (dataTable.Id == PrimaryDataTableId)
                        {
                            foreach (var dataRow in dataRows)
                            {
                                if (dataRow.ItemValue is DataObject)
                                {
                                    currentItemCount++;
                                }
                            }
                        }
                        dataObject.Elements.Add(dataTable.Name, dataRows);
                    }
                }

                if (fireCompleted)
                {
                    FireUpdateCompleted();
                }
            }
            catch (Exception ex)
            {
                // A failed rebuild turns paging off and raises UpdateFailed instead of
                // UpdateCompleted.
                canLoadMoreData = false;

                FireUpdateFailed(ex);
            }
        }

        void HandleWebserviceOnFailure(object sender, EventArgs e)
        {
            FireUpdateFailed(new DataSourceUpdateFailedException(
                WXConstants.WEBSERVICE_INFO_FAILED_MESSAGE_GENERIC, Webservice.Name));
        }

        /// <summary>
        /// A successful call rebuilds from the store and raises UpdateCompleted.
        /// </summary>
        void HandleWebserviceOnSuccess(object sender, AMWebserviceOnSuccessEventArgs e)
        {
            Action updateFromResult = () =>
            {
                UpdateDataObjectFromResult();
            };

            updateFromResult();
        }

        void HandleWebServiceNextPageAvailable(object sender, AMWebserviceNextPageOnSuccessEventArgs e)
        {
            try
            {
                // A page with null or empty bytes counts as a failed page.
                if (e.Bytes == null || e.Bytes.Length == 0)
                {
                    throw new Exception("Dataset not received from webservice");
                }

                Action updateStorageStack = () =>
                {
                    var content = (Webservice.DataConnector as IContentHarvester).Data;

                    // The harvested data is written to the store only when the event carries no
                    // message; the rows are rebuilt either way.
                    if (e.Message == null)
                    {
                        using (var storageStack = StorageStack.ForWriting())
                        {
                            var mapping = new ErrorMapping();

                            // A SqlException with number 50000 whose message equals
                            // DATABASE_FULL_TEXT becomes a DataSourceUpdateFailedException that
                            // names the web service and that reason.
                            mapping.AddError(new ErrorInterceptor(ex =>
                            {
                                var sqlEx = ex as System.Data.SqlClient.SqlException;

                                return (sqlEx != null) && sqlEx.Number == 50000 && sqlEx.Message == WXConstants.DATABASE_FULL_TEXT;
                            }, ex => new DataSourceUpdateFailedException(String.Format(WXConstants.WEBSERVICE_INFO_FAILED_MESSAGE_WITH_REASON, Webservice.Name, WXConstants.DATABASE_FULL_TEXT), ex)));

                            storageStack.Context.ApplyDataset(content, mapping);
                        }
                    }

                    UpdateDataObjectFromResult();
                };
                updateStorageStack();
            }
            catch (Exception exception)
            {
                // Any exception while storing or rebuilding a page ends in the next-page failure
                // path, which turns paging off.
                HandleWebServiceNextPageFailed(sender, new AMWebserviceOnFailedEventArgs(exception));
            }
        }

        private void FireUpdateCompleted()
        {
            IsUpdating = false;

            // Example: when Webservice.Next is null or not a URL, HasMoreData becomes false before
            // the listeners are told.
            canLoadMoreData = Webservice != null && Webservice.Next != null && Webservice.Next.IsUrl;

            if (updateCompletedWrapped != null)
            {
                updateCompletedWrapped(this, EventArgs.Empty);
            }

            if (HasMoreDataChanged != null)
            {
                HasMoreDataChanged(this, EventArgs.Empty);
            }
        }

        private void FireUpdateFailed(Exception ex)
        {
            IsUpdating = false;
            if (updateFailedWrapped != null)
            {
                // The exception is passed as terminating (true) in the event arguments.
                updateFailedWrapped(this, new UnhandledExceptionEventArgs(ex, true));
            }
            // A DLController that owns this source has its DataSource cleared, so it stops showing
            // this source.
            DLController dataList = this.Owner as DLController;
            if (dataList != null)
            {
                dataList.DataSource = null;
            }
        }

        /// <summary>
        /// The data list this source feeds; null when none is set.
        /// </summary>
        internal object Owner { get; set; }

        /// <summary>
        /// Whether the portal can be reached from the view's screen (its address answers).
        /// </summary>
        private static Task<bool> IsReachable(UIView view)
        {
            // Sends a request to the portal URL with a 5-second timeout, on a pool thread. A
            // WebException that still carries a response, such as an error status, counts as
            // reachable; a timeout or a failed connection gives false.
            return Task.Run(() =>
            {
                try
                {
                    var request = System.Net.WebRequest.Create(LaunchHelper.PortalUrl);
                    request.Timeout = 5000;
                    using (request.GetResponse())
                        return true;
                }
                catch (System.Net.WebException ex)
                {
                    return ex.Response != null;
                }
            });
        }

        public bool HasMoreData
        {
            get
            {
                return canLoadMoreData;
            }
        }

        /// <summary>
        /// When the portal answers, the next page is requested; its result comes back through
        /// HandleWebServiceNextPageAvailable or HandleWebServiceNextPageFailed.
        /// </summary>
        public async void LoadMoreData()
        {
            if (await IsReachable(AppDelegate.ThisApp.CurrentNavigationController.View))
            {
                Webservice.LoadNextPage();
            }
        }
    }
}
