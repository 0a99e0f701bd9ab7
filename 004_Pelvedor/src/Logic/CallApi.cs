using System;
using System.Collections.Generic;
using System.Xml.Linq;

using Pelvedor.Scripting;
using Pelvedor.IoC;
using Pelvedor.Services;
using UIKit;

namespace Pelvedor.Logic
{
    /// <summary>
    /// Calls the named API method, then runs the nested statements.
    /// </summary>
    internal class CallApi : Statement
    {
        readonly string target;
        readonly IEnumerable<Statement> statements;

        public CallApi(string target, IEnumerable<Statement> statements)
        {
            this.target = target;
            this.statements = statements;
        }

        public override void Execute(Scope scope, Action<object> callback)
        {
            // The app's API is at the address of its ApiUrl setting; the method is called there and its
            // answer kept in the data under the method's name.
            var application = ServiceLocator.Get<ApplicationContext>()?.Application;
            string baseUrl = null;
            application?.Settings.TryGetValue("ApiUrl", out baseUrl);
            var worker = ServiceLocator.Get<IWebWorkerService>();
            if (string.IsNullOrEmpty(baseUrl) || worker == null)
            {
                LogicEngine.ScriptError("CallApi: the app has no API to call {0}", target);
                callback?.Invoke(null);
                return;
            }
            var call = new ExternalWebCall { Url = baseUrl.TrimEnd('/') + "/" + target, HttpMethod = Environment.DataProviderMethod.GET };
            worker.ExecuteAsync(call).ContinueWith(task =>
            {
                var result = task.IsFaulted ? null : task.Result;
                UIApplication.SharedApplication.InvokeOnMainThread(() =>
                {
                    if (result == null || result.Error != null)
                    {
                        LogicEngine.ScriptError("CallApi: {0} failed: {1}", target, result?.Error?.Message ?? task.Exception?.GetBaseException().Message);
                        callback?.Invoke(null);
                        return;
                    }
                    LogicValues.Data[target] = result.Result;
                    ExecuteAll(statements, scope, r => callback?.Invoke(result.Result));
                });
            });
        }
    }
}
