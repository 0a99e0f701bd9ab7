using System;

namespace Pelvedor
{
    /// <summary>
    /// The item of a board data source that is about to be shown.
    /// </summary>
    internal class DataSourceLoadStatusEventArgs : EventArgs
    {
        internal DataSourceLoadStatusEventArgs(int dataChildId)
        {
            DataChildId = dataChildId;
        }

        internal int DataChildId { get; private set; }
    }
}
