using System;

namespace Pelvedor
{
	/// <summary>
	/// Carries the result of a data task, or the error it failed with.
	/// </summary>
	internal class TaskEventArgs : EventArgs
	{
		public object Result { get; private set; }

		public TaskEventArgs (object result)
		{
			Result = result;
		}
	}
}
