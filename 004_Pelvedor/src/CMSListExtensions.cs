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
    }
}
