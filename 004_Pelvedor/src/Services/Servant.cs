using System;

namespace Pelvedor.Services
{
    /// <summary>
    /// The app's own identity toward its services.
    /// </summary>
    internal static class Servant
    {
        /// <summary>
        /// The token the app itself works with while it initializes, before a user signs in; made
        /// once per launch, so no user's token equals it.
        /// </summary>
        internal static readonly string AppInitToken = Guid.NewGuid().ToString("N");
    }
}
