/*
 * Holds what one external web call gave back: an error, a cancelled flag, the response text, the
 * HTTP status code and the ExternalWebCall it answers, which only the constructor sets.
 */
using System;
using System.Runtime.CompilerServices;
using System.Xml.Serialization;

namespace Pelvedor.Services
{
	public class ExternalWebCallResult
	{
		System.Exception error;
		bool cancelled;
		string result;
		ExternalWebCall webCall;

		internal Exception Error { get { return error; } [MethodImpl(MethodImplOptions.NoInlining)] set { error = value; } }
		internal bool Cancelled { [MethodImpl(MethodImplOptions.NoInlining)] set { cancelled = value; } }
		internal string Result { get { return result; } [MethodImpl(MethodImplOptions.NoInlining)] set { result = value; } }
		/// <summary>
		/// ExternalCMSDataService.Execute treats a code of 400 or above as a failure, making a
		/// WebException when Error is still null.
		/// </summary>
		internal int StatusCode { get; set; }
		internal ExternalWebCall WebCall { [MethodImpl(MethodImplOptions.NoInlining)] get { return webCall; } [MethodImpl(MethodImplOptions.NoInlining)] private set { webCall = value; } }

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal ExternalWebCallResult(ExternalWebCall webCall)
		{
			this.webCall = webCall;
		}

		/// <summary>
		/// How a call ended: done, refused by the server, or not completed.
		/// </summary>
		internal enum ResultType
		{
			Success,
			Failure,
			Exception
		}
	}
}
