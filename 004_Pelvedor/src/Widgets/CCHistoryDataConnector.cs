/*
 * Loads the purchase history from the "InternalCCAccountHistory" web call. After each result
 * arrives, it queues the receipt and card images of every purchase for download.
 */
using System;
using Pelvedor.Widgets;
using Pelvedor.DataModel;
using System.Data;
using Pelvedor.Services;
using Foundation;

namespace Pelvedor.Widgets
{
    [Preserve(AllMembers = true)]
    [DataConnector("InternalCCAccountHistory")]
    internal class CCHistoryDataConnector : DataConnector<IDataSource>, ISupportsApplicationItem
    {
        ApplicationItem applicationItem;
        public ApplicationItem ApplicationItem
        {
            set
            {
                applicationItem = value;
            }
        }

        /// <summary>
        /// Each image gets a key made of the purchase's ID plus "_pos" or "_card", so one
        /// purchase's two images keep separate keys. A DBNull column queues nothing for that image.
        /// </summary>
        void PostProcessResult(WebcallDataSource datasource, DataSet result)
        {
            foreach (DataRow row in result.Tables[WXConstants.DATATABLE_ENTITY_PURCHASE].Rows)
            {
                var receiptID = (Guid)row["ID"];
                if (row["POSReceiptImage"].GetType() != typeof(System.DBNull))
                {
                    // A non-null value must already be a Uri object; any other type throws here,
                    // and the remaining rows are not processed.
                    var posUrl = (Uri)row["POSReceiptImage"];
                    SyncService.Reference.QueueImageDownloadRequest(posUrl, receiptID + "_pos");
                }
                if (row["CardImage"].GetType() != typeof(System.DBNull))
                {
                    var cardUrl = (Uri)row["CardImage"];
                    SyncService.Reference.QueueImageDownloadRequest(cardUrl, receiptID + "_card");
                }
            }
        }

        public CCHistoryDataConnector()
        {
        }

        /// <summary>
        /// The purchase history comes from the web call of the connector's name; each item keeps its
        /// own file, and the images of the purchases are queued for download.
        /// </summary>
        protected override IDataSource MakeDataSource(ApplicationItem properties)
        {
            return new WebcallDataSource(() => "InternalCCAccountHistory", "InternalCCAccountHistory", "InternalCCAccountHistory_" + properties.Id + ".xml") {
                PostProcessDataSetHandler = PostProcessResult
            };
        }
    }
}
