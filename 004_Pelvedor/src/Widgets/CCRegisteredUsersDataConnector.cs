using System;
using Pelvedor.Widgets;
using Pelvedor.DataModel;
using Pelvedor.Services;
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

        /// <summary>
        /// The registered users come from the web call of the connector's name; each item keeps its
        /// own file.
        /// </summary>
        protected override IDataSource MakeDataSource(ApplicationItem properties)
        {
            return new WebcallDataSource(() => "InternalCCRegisteredUsers", "InternalCCRegisteredUsers", "InternalCCRegisteredUsers_" + properties.Id + ".xml");
        }
    }
}
