using System.Data.Entity;
using Pelvedor.Widgets;
using Pelvedor.DataModel;
using Pelvedor.Services;
using EntityFramework.BulkInsert.Extensions;
using Foundation;

namespace Pelvedor.Widgets
{
    /// <summary>
    /// Registered users connector; it only keeps the application item it is given.
    /// </summary>
    [Preserve(AllMembers = true)]
    [DataConnector("InternalCCRegisteredUsers")]
    internal class CCRegisteredUsersDataConnector : DataConnector<IDataSource>, ISupportsApplicationItem
    {
        ApplicationItem applicationItem;
        public ApplicationItem ApplicationItem
        {
            set
            {
                applicationItem = value;
            }
        }           

        public CCRegisteredUsersDataConnector()
        {
        }
    }
}
