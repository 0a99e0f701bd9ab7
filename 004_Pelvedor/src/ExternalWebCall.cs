/*
 * Describes one outgoing web request: its url, HTTP method, headers, form parameters, credentials,
 * body and retry count, plus a follow-up call made on demand through ContinueWith. Validate checks
 * only that a url is set. ReportProgress and HandleResponse pass progress and a response text on,
 * and each does nothing when no listener or callback is attached. PreProgress, PayloadWeight and
 * ResultData are plain slots filled from outside.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Net;
using Pelvedor.DataModel;

namespace Pelvedor
{
	internal sealed class ExternalWebCall
	{
		private ExternalWebCall continueWith;

		private Action<string> responseCallbackHandler;

		/// <summary>
		/// Keys compare ignoring case, so "Accept" and "accept" are the same header. Calling Add
		/// with both throws, while the indexer keeps the last value; Parameters behaves the same
		/// way.
		/// </summary>
		public readonly Dictionary<string, string> Headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

		public readonly Dictionary<string, string> Parameters = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

		private NetworkCredential credentials;

		private Pelvedor.Environment.DataProviderMethod httpMethod;

		private string url;

		private string body;

		private int retriesOnFailure;

		/// <summary>
		/// The first read creates an empty follow-up call and later reads return that same one, so
		/// merely reading this property adds a link to the chain.
		/// </summary>
		internal ExternalWebCall ContinueWith
		{
			get
			{
				if ((this.continueWith == null))
				{
					this.continueWith = new ExternalWebCall();
				}
				return this.continueWith;
			}
		}

		public NetworkCredential Credentials
		{
			set
			{
				this.credentials = value;
				return;
			}
		}

		public Pelvedor.Environment.DataProviderMethod HttpMethod
		{
			get { return this.httpMethod; }
			set
			{
				this.httpMethod = value;
				return;
			}
		}

		public string Url
		{
			get { return this.url; }
			set
			{
				this.url = value;
				return;
			}
		}

		public string Body
		{
			get { return this.body; }
			set
			{
				this.body = value;
				return;
			}
		}

		public int RetriesOnFailure
		{
			get { return this.retriesOnFailure; }
			set
			{
				this.retriesOnFailure = value;
				return;
			}
		}

		internal event EventHandler<AMWebserviceProgressEventArgs> Progress;

		internal bool HasProgress { get { return this.Progress != null; } }

		/// <summary>
		/// An empty body counts as no payload, just like a null one.
		/// </summary>
		internal bool HasPayload { get { return !string.IsNullOrEmpty(this.body); } }

		/// <summary>
		/// How the body is sent: as JSON or as a form field.
		/// </summary>
		internal Pelvedor.Services.IWebWorkerService.DataType DataType { get; set; }

		/// <summary>
		/// Fractions of the whole progress: the part done before this call and the part its upload takes.
		/// </summary>
		internal double PreProgress { get; set; }

		internal double PayloadWeight { get; set; }

		public ExternalWebCall() : base()
		{
			return;
		}

		public ExternalWebCall(string url) : this()
		{
			this.Url = url;
			return;
		}

		public ExternalWebCall(string url, Pelvedor.Environment.DataProviderMethod httpMethod) : this()
		{
			this.Url = url;
			this.HttpMethod = httpMethod;
			return;
		}

		internal void Validate()
		{
			// Null and empty urls fail here, but a url made only of spaces passes.
			if ((string.IsNullOrEmpty(this.url)))
			{
				throw new ConstraintException("External web call must have an url.");
			}
			return;
		}

		internal void ReportProgress(int percentage)
		{
			this.ReportProgress(percentage, null);
			return;
		}

		internal void ReportProgress(int percentage, string message)
		{
			EventHandler<AMWebserviceProgressEventArgs> handler;
			AMWebserviceProgressEventArgs e;

			// The handler is copied to a local first, so a listener removed between the null check
			// and the call cannot leave it null.
			handler = this.Progress;
			if (handler == null)
			{
				return;
			}
			e = new AMWebserviceProgressEventArgs(percentage, message);
			handler(this, e);
			return;
		}

		internal void HandleResponse(string response)
		{
			if (this.responseCallbackHandler == null)
			{
				return;
			}
			this.responseCallbackHandler(response);
			return;
		}

		/// <summary>
		/// The answer as the data set the web service made of it, once it is answered.
		/// </summary>
		internal System.Data.DataSet ResultData { get; set; }
	}
}
