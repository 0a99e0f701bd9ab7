using System;

namespace Pelvedor
{
	internal class CacheFailedEventArgs : EventArgs
	{
		internal CacheFailedEventArgs(Exception exception)
		{
			Exception = exception;
		}

		internal Exception Exception { get; private set; }
	}
}
