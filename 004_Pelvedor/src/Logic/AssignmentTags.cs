using System.Linq;

namespace Pelvedor.Logic
{
    /// <summary>
    /// The names of the elements that hold a workflow step's branches and assignments (True, Else,
    /// Success ...), as opposed to its statements.
    /// </summary>
    internal static class AssignmentTags
    {
        internal const string True = "True";
        internal const string False = "False";
        internal const string Loop = "Loop";
        internal const string Repeat = "Repeat";
        internal const string Success = "Success";
        internal const string Fail = "Fail";
        internal const string Error = "Error";
        internal const string Done = "Done";
        internal const string Script = "Script";
        internal const string AssignParameters = "AssignParameters";
        internal const string SaveResult = "SaveResult";
        internal const string AssignVariables = "AssignVariables";
        internal const string Then = "Then";
        internal const string Option = "Option";

        static readonly string[] All = { True, False, Loop, Repeat, Success, Fail, Error, Done, Script, AssignParameters, SaveResult, AssignVariables, Then, Option };

        /// <summary>
        /// Whether an element of this name holds a branch or assignment rather than a statement.
        /// </summary>
        internal static bool IsTag(string name)
        {
            return All.Contains(name);
        }
    }
}
