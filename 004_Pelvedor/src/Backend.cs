using System;

namespace Pelvedor
{
    /// <summary>
    /// The designer's backend for one application, known by the app's id and internal id.
    /// </summary>
    internal class Backend
    {
        internal Backend(string appId, string appInternalId)
        {
            AppId = appId;
            AppInternalId = appInternalId;
        }

        internal string AppId { get; private set; }

        internal string AppInternalId { get; private set; }
    }
}
