/*
 * Checks a boolean and runs the success or the error branch. The first namespaced attribute is
 * evaluated directly, whatever its name. True runs the Success or True branch, and false runs the
 * Error or False branch, or reports null without one.
 */
using System;
using System.Xml.Linq;

using Pelvedor.Scripting;

namespace Pelvedor.Logic
{
    internal class ValidationLogic : LogicStatement
    {
        Statement successTree;
        Statement errorTree;

        public ValidationLogic(XElement xml)
            : base(xml)
        {
            successTree = ParseChildNodelList(xml, AssignmentTags.Success, AssignmentTags.True);
            errorTree = ParseChildNodelList(xml, AssignmentTags.Error, AssignmentTags.False);
        }


        public override void Execute(Scope scope, Action<object> callback)
        {
            // Only the first namespaced attribute counts; it must yield a bool, or the cast
            // throws, and any others are ignored.
            parameterStatements[0].Execute(scope, (result) =>
            {
                if ((bool)result)
                {
                    successTree.Execute(scope, callback);
                }
                else if (errorTree != null)
                {
                    errorTree.Execute(scope, callback);
                }
                else
                {
                    callback(null);
                }
            });
        }
    }
}
