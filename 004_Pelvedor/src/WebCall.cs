/*
 * Describes a named web call: its parameters, reply data and three callbacks, which fill the
 * request, process the reply stream and handle errors. Parameters can be given as a whole
 * dictionary or one at a time through the indexer. ProcessServerError marks the call as failed and
 * forwards the exception to the error handler if one is set. Dispose drops the callbacks,
 * parameters and data.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Data;
using CoreFoundation;

namespace Pelvedor
{
    class WebCall : IDisposable
    {
        string name;
        bool hasError;
        Dictionary<string, object> parameters;
        DataSet data;

        public Action<DataSet> FillData;
        public Func<Stream, DataSet> ProcessData;
        public Action<Exception> HandleError;

        public string Name { set { name = value; } }
        public bool GotError { set { hasError = value; } }
        public Dictionary<string, object> Parameters { set { parameters = value; } }
        public TimeSpan Timeout { set { } } 
        public DataSet Data { set { data = value; } }

        public object this[string key]
        {
            // The dictionary is created on first use; writing the same key again replaces its
            // value.
            set 
            {
                if (parameters == null)
                {
                    parameters = new Dictionary<string, object>();
                }

                parameters[key] = value;
            }
        }
       
        public WebCall(string name, Action<DataSet> fillRequest = null, Func<Stream, DataSet> processReply = null, Action<Exception> handleError = null)
        {
            this.name = name;
            this.hasError = false;
            this.FillData = fillRequest;
            this.ProcessData = processReply;
            this.HandleError = handleError;
        }

        /// <summary>
        /// After Dispose the callbacks are null, so ProcessServerError only sets the error flag.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        public void Dispose(bool disposing = true)
        {
            FillData = null;
            ProcessData = null;
            HandleError = null;
            parameters = null;
            data = null;
        }

        public void ProcessServerError(Exception error)
        {
            // The flag is set before the handler runs, even when no handler is set.
            this.hasError = true;

            if (HandleError != null)
            {
                HandleError(error);
            }
        }
    }
}
