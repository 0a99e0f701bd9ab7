using System.Web;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Reflection;
using Foundation;
using ObjCRuntime;
using Pelvedor.DataModel;
using System.Linq.Expressions;

namespace Pelvedor
{
    internal static class DataExtensions
    {
        /// <summary>
        /// Reflection lookups keyed by type, field and event, kept static so they last for the
        /// whole process.
        /// </summary>
        private static Dictionary<TypeSignature, List<FieldInfo>> events;
        private static Dictionary<FieldInfo, EventInfo> fieldEvents;
        private static Dictionary<EventInfo, MethodInfo> removeMethods;

        /// <summary>
        /// The data the source produced at the output: its only output, 0, is the container of its
        /// rows (a container of rows is its own); null for another output.
        /// </summary>
        internal static object ProducedDataAt(this IDataSource source, int output)
        {
            if (output != 0)
                return null;
            return source as Widgets.DataList.DLDataContainer ?? source.Result;
        }
    }

    internal static class RegularExpressions
    {
        /// <summary>
        /// Takes the first run of five or more digits; shorter runs never match.
        /// </summary>
        internal static readonly Regex DrawingNo = new Regex("([0-9]{5,})"); // Regex to match the drawingNo (as it is given in the filecollection)

        /// <summary>
        /// Matches every character that is not allowed in a slug, so Replace with it strips or
        /// swaps them out.
        /// </summary>
        internal static readonly Regex SlugRegex = new Regex("[^A-Za-z0-9_]");

        internal static readonly Regex SlugRegexWithoutUnderscore = new Regex("[^A-Za-z0-9]");

        /// <summary>
        /// Treats the HTML entity &amp;nbsp; the same as real whitespace.
        /// </summary>
        internal static readonly Regex WhiteSpaceRegex = new Regex(@"(&nbsp;|\s)");
    }
}
