using System;
using Pelvedor.Services;

namespace Pelvedor
{
	/// <summary>
	/// Logs an exception that no one handled, each inner exception of an AggregateException apart.
	/// </summary>
	internal class ErrorProcessor
	{
		internal void Process(Exception exception)
		{
			var aggregate = exception as AggregateException;
			if (aggregate != null)
			{
				foreach (var inner in aggregate.Flatten().InnerExceptions)
					Debug.LogError(MessageType.Service, "Unhandled: {0}", inner);
				return;
			}
			Debug.LogError(MessageType.Service, "Unhandled: {0}", exception);
		}
	}
}
