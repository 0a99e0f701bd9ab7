/*
 * Shows a message with choice buttons and then runs the branch of the choice picked. The
 * constructor maps each Option text to the child element of the same name, e.g. an Option "Yes"
 * goes with a <Yes> element. ExecuteWithParameters fetches the message service, keeps it for later
 * unwiring, and passes the option texts as choices. ShowMessageCallback maps the picked index back
 * to a branch.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using System.Collections.Generic;

using Pelvedor.Scripting;
using Pelvedor.Services;

namespace Pelvedor.Logic
{
    internal class ShowMessageStatement : LogicStatement
    {
        IMessageService messageService;
        Dictionary<string, Statement> options;

        public ShowMessageStatement(XElement xml)
            : base(xml)
        {
            // Options are gathered from all descendants, but branches only from direct children;
            // two Options with the same text make ToDictionary throw when the step is built.
            options = xml
                .Descendants()
                .Where(x => x.Name.LocalName == AssignmentTags.Option)
                .Select(item => item.Value)
                .ToDictionary(a => a, a => ParseChildNodelList(xml, a));
        }


        void ShowMessageCallback(int pick, Scope scope, Action<object> callback)
        {
            // With a null callback nothing runs after the pick, not even the option's branch.
            if (callback != null)
            {
                // pick is a position among the option branches, e.g. 1 takes the second; past the
                // end, or an option without a matching branch element, the step reports 0.
                var option = options.Values.Skip(pick).FirstOrDefault();

                if (option != null)
                    option.Execute(scope, callback);
                else
                    callback(0);
            }
        }


        /// <summary>
        /// Lets the service drop its own subscriptions if it supports that, then forgets it; a
        /// second call does nothing.
        /// </summary>
        public override void DoUnwireEvents()
        {
            if (messageService != null)
            {
                (messageService as ICanUnwireEvents)?.DoUnwireEvents();
                messageService = null;
            }
        }


        public override void ExecuteWithParameters(Scope scope, Action<object> callback, Dictionary<string, object> parameterValues)
        {
            // Both "title" and "message" must be resolved attributes that evaluate to strings.
            var title = (string)parameterValues["title"];
            var message = (string)parameterValues["message"];
            var optionsDictionary = options;

            messageService = IoC.ServiceLocator.Get<IMessageService>();
            // If no message service is registered, nothing is shown and the callback is never
            // called.
            messageService?.ShowMessage(title, message, (i) => { ShowMessageCallback(i, scope, callback); }, optionsDictionary.Keys.ToArray());
        }
    }
}
