using System;

using Pelvedor.DataModel;

namespace Pelvedor
{
    /// <summary>
    /// The user of an app nobody is logged in to.
    /// </summary>
    [Serializable]
    class GuestUser : ApplicationUser
    {
    }
}
