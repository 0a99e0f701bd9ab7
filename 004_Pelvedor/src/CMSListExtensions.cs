using Foundation;
using ObjCRuntime;
using Pelvedor.DataModel;
using System.Linq.Expressions;

namespace Pelvedor
{
    public static class CMSListExtensions
    {
        /// <summary>
        /// Never assigned here, so it stays null unless set by a static constructor.
        /// </summary>
        private static readonly Services.ICMSDataService cmsDataService;

        /// <summary>
        /// A list of its own with the items; an empty one for none.
        /// </summary>
        internal static System.Collections.Generic.List<CMSListContent> SafeConvert(this System.Collections.Generic.IEnumerable<CMSListContent> items)
        {
            return items != null ? new System.Collections.Generic.List<CMSListContent>(items) : new System.Collections.Generic.List<CMSListContent>();
        }

        /// <summary>
        /// The cache id of a list read by a query: the list is kept under it while it lives.
        /// </summary>
        internal static string CreateCacheId(this CMSList list)
        {
            var id = "CMSList:" + list.Name + ":" + System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(list);
            WeakCache.Keep(id, list);
            return id;
        }
    }
}
