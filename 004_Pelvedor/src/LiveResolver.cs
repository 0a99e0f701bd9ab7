using System;
using System.IO;

namespace Pelvedor
{
    /// <summary>
    /// Opens the per-user live database that keeps a user's own settings.
    /// </summary>
    internal static class LiveResolver
    {
        internal static string Folder = Path.Combine(Path.GetTempPath(), "Pelvedor", "live");

        internal static LiveDb CreateLiveDb(Guid userId)
        {
            return new LiveDb(Path.Combine(Folder, userId.ToString("N") + ".xml"));
        }
    }
}
