/*
 * Calls a web service and runs a branch on its outcome. Execute first runs the Assignment branch,
 * whose result must be the service object. It then attaches success and failure handlers, stores
 * them and the service in fields, and starts the call with any PostParameters XML. It also hooks
 * the screen's unload to detach the handlers. When the service answers, the matching branch runs,
 * or 0 is reported, and the stored handlers come off. DoUnwireEvents detaches in the same way and
 * forwards to the branches.
 */
using System;
using System.Linq;
using System.Xml.Linq;

using Pelvedor.Scripting;
using Pelvedor.DataModel;

namespace Pelvedor.Logic
{
    internal class WebServiceLogic : LogicStatement
    {
        AMWebservice webService;

        Statement Assignment;
        Statement Success;
        Statement Fail;

        EventHandler<AMWebserviceOnSuccessEventArgs> successHandler;
        EventHandler<AMWebserviceOnFailedEventArgs> failedHandler;

        public WebServiceLogic(XElement xml)
            : base(xml)
        {
            // The first child named AssignParameters, SaveResult or AssignVariables supplies the
            // statement whose result is the service to call.
            Assignment = ParseChildNodes(xml, AssignmentTags.AssignParameters, AssignmentTags.SaveResult, AssignmentTags.AssignVariables);
            Success = ParseChildNodelList(xml, AssignmentTags.Success);
            Fail = ParseChildNodelList(xml, AssignmentTags.Fail);
        }


        /// <summary>
        /// Without a Success or Fail branch the step reports 0 rather than null.
        /// </summary>
        void ExecuteWebServiceSucces(Scope scope, Action<object> callback)
        {
            if (Success != null)
            {
                Success.Execute(scope, callback);
            }
            else
                callback(0);
        }


        void ExecuteWebServiceFail(Scope scope, Action<object> callback)
        {
            if (Fail != null)
            {
                Fail.Execute(scope, callback);
            }
            else
                callback(0);
        }


        /// <summary>
        /// Overriding Execute means namespaced attributes are not evaluated as values;
        /// parameterStatements is only searched for PostParameters.
        /// </summary>
        public override void Execute(Scope scope, Action<object> callback)
        {
            Assignment.Execute(scope, (result) =>
            {
                var screenProxy = scope.Block.ViewController as ScreenProxy;

                // Each handler runs its branch first, then removes the stored handlers from the
                // service that raised the event; within one run those are the handlers attached
                // below.
                Action onSuccess = () => ExecuteWebServiceSucces(scope, callback);
                EventHandler<AMWebserviceOnSuccessEventArgs> onSucc = (s, e) =>
                {
                    onSuccess();
                    UnwireWebservice(((AMWebservice)s));
                };

                Action onFail = () => ExecuteWebServiceFail(scope, callback);
                EventHandler<AMWebserviceOnFailedEventArgs> onFl = (s, e) =>
                {
                    onFail();
                    UnwireWebservice(((AMWebservice)s));
                };
                // The lambda reads the webService field when the screen unloads, so it detaches
                // from whichever service the latest run stored.
                Action ul = () => UnwireWebservice(this.webService);

                webService = (AMWebservice)result;
                // PostParameters is matched by name ignoring case; when its engine holds parsed
                // XML in _xml, that XML goes to the service, and otherwise Execute gets null.
                var xmlPostParams = parameterStatements.Where(p=> string.Equals(p.Name, "PostParameters", StringComparison.InvariantCultureIgnoreCase)).Cast<AMScriptEngine>().FirstOrDefault();
                var foundAssignment = xmlPostParams != null && xmlPostParams._xml != null;
                var xml = foundAssignment ? xmlPostParams._xml : null;
                // Handlers are attached before Execute, so an answer raised during the call is
                // still caught; keeping them in fields lets UnwireWebservice remove the same
                // delegates later.
                webService.OnSuccess += onSucc;
                webService.OnFailure += onFl;
                successHandler = onSucc;
                failedHandler = onFl;
                webService.Execute(xml);

                screenProxy.OnUnloaded += ul;
            });
        }

        /// <summary>
        /// Detaches from the last service stored and asks the Success and Fail branches to release
        /// their own subscriptions; the Assignment branch is not asked.
        /// </summary>
        public override void DoUnwireEvents()
        {
            if (webService != null) this.UnwireWebservice(webService);

            if (Success != null && Success is ICanUnwireEvents) ((ICanUnwireEvents)Success).DoUnwireEvents();
            if (Fail != null && Fail is ICanUnwireEvents) ((ICanUnwireEvents)Fail).DoUnwireEvents();
        }


        /// <summary>
        /// Removes the handlers held in the fields, so it only undoes the latest run's subscription
        /// on the given service.
        /// </summary>
        void UnwireWebservice(AMWebservice webservice)
        {
            webservice.OnSuccess -= successHandler;
            webservice.OnFailure -= failedHandler;
        }
    }
}
