/*
 * Declares how an application's content is updated: a settable client, a cancel call, an update
 * check for a drawing number, two data-set merges that return an int, and an info refresh whose
 * result comes back through an out parameter.
 */
using System.Collections.Generic;
using System.Data;
using System.Runtime.CompilerServices;

namespace Pelvedor.Services
{
    internal interface IApplicationUpdateService
    {
        IPelvedorService Client { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void CancelUpdate();

        /// <summary>
        /// Both trailing parameters are optional, so a caller may pass only the drawing number.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        List<string> CheckForUpdate(string drawingNumber, ProgressCallback progressCallback = null, bool forceFullUpdate = false);

        [MethodImpl(MethodImplOptions.NoInlining)]
        int MergeContent(DataSet dsContentUpdates, ApplicationInfo app);

        [MethodImpl(MethodImplOptions.NoInlining)]
        int MergeDataSet(DataSet dsSource, DataSet dsUpdates);

        [MethodImpl(MethodImplOptions.NoInlining)]
        void UpdateApplicationInfo(ApplicationInfo appIn, out ApplicationInfo appOut);
    }
}
