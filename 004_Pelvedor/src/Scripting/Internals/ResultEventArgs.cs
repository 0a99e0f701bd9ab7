using System;

namespace Pelvedor.Scripting.Internals
{
	public class ResultEventArgs : EventArgs
	{
		public ResultEventArgs()
		{
		}

		public ResultEventArgs(object result)
		{
			// The result may be null.
			Result = result;
		}

		/// <summary>
		/// A result computed in the scope.
		/// </summary>
		public ResultEventArgs(object result, Scope scope)
			: this(result)
		{
			Scope = scope;
		}

		public ResultEventArgs(Exception exception)
		{
			Exception = exception;
		}

		public object Result { get; set; }

		/// <summary>
		/// The scope the result was computed in; null when not given.
		/// </summary>
		public Scope Scope { get; }

		/// <summary>
		/// The error that stopped the operation; null when it succeeded.
		/// </summary>
		public Exception Exception { get; set; }

		/// <summary>
		/// Set when the operation finished as asked; ErrorCode says why it did not.
		/// </summary>
		public bool Completed { get; set; }

		public ErrorCode ErrorCode { get; set; }
	}
}
