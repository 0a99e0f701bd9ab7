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
    }
}
