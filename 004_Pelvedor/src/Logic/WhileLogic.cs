/*
 * Repeats a body while the "condition" parameter is true, then runs the Done branch or reports
 * null. Each pass runs the body and then evaluates all parameters again to get a fresh condition.
 * When both finish synchronously, the do loop keeps going in this frame instead of recursing. It
 * catches the re-resolution's result through the thread-static pending fields. If either finishes
 * later, the chain continues through callbacks. E.g. conditions true, true, false with a
 * synchronous body: two passes here, then Done once.
 */
using System;
using System.Xml.Linq;
using System.Collections.Generic;

using Pelvedor.Scripting;

namespace Pelvedor.Logic
{
    internal class WhileLogic : LogicStatement
    {
        [Obsolete("Kept alive for 'Armada' backwards compatibility")]
        private Statement tree;

        private Statement @true;
        private Statement done;

        /// <summary>
        /// Per thread, because the hand-back works only when resolution finishes on this thread
        /// inside the call; nested loops save and restore these slots.
        /// </summary>
        [ThreadStatic]
        private static Action<object> pendingCallback;
        [ThreadStatic]
        private static Dictionary<string, object> pendingParameters;

        public WhileLogic(XElement xml)
            : base(xml)
        {
            // The body is the first child named True, Loop, Repeat or Success; Done is optional.
            @true = ParseChildNodelList(xml, AssignmentTags.True, AssignmentTags.Loop, AssignmentTags.Repeat, AssignmentTags.Success);
            done = ParseChildNodelList(xml, AssignmentTags.Done);
        }


        public override void ExecuteWithParameters(Scope scope, Action<object> callback, Dictionary<string, object> parameterValues)
        {
            // This call is the end of a re-resolution started by the loop below on this thread:
            // only hand the new values back instead of starting another pass.
            if (pendingCallback != null && callback == pendingCallback)
            {
                pendingParameters = parameterValues;
                return;
            }

            object callResult = null;

            if ((Boolean)parameterValues["condition"] == true)
            {
                // Each pass re-resolves every parameter, so "condition" is evaluated again before
                // the next iteration. Passes that complete synchronously run in a plain loop;
                // asynchronous passes continue through callbacks.
                do
                {
                    // running is cleared just after Execute returns. A callback arriving earlier
                    // marks a synchronous pass, and the loop continues. A later one restarts
                    // resolution itself, and this frame has already returned.
                    bool running = true;
                    bool finished = false;
                    @true.Execute(scope, (r) =>
                    {
                        callResult = r;
                        if (running)
                            finished = true;
                        else
                            this.ExecuteParameterResolvement(scope, callback);
                    });
                    running = false;
                    if (!finished)
                        return;

                    // Keeps an enclosing loop's slots so they can be put back in finally, even if
                    // resolution throws.
                    Action<object> outerCallback = pendingCallback;
                    Dictionary<string, object> outerParameters = pendingParameters;
                    pendingCallback = callback;
                    pendingParameters = null;
                    try
                    {
                        this.ExecuteParameterResolvement(scope, callback);
                        parameterValues = pendingParameters;
                    }
                    finally
                    {
                        pendingCallback = outerCallback;
                        pendingParameters = outerParameters;
                    }
                    // Null means resolution did not finish synchronously; when it finishes, its
                    // callback no longer matches the restored slot, so the loop resumes through a
                    // normal call.
                    if (parameterValues == null)
                        return;
                } while ((Boolean)parameterValues["condition"] == true);

                // The condition is now false and the slot restored, so this call takes the else
                // branch and runs Done.
                ExecuteWithParameters(scope, callback, parameterValues);
            }
            else
            {
                if (done != null)
                {
                    done.Execute(scope, (r) =>
                    {
                        callResult = r;
                        callback(callResult);
                    });
                }
                else
                {
                    callback(callResult);
                }
            }
        }
    }
}
