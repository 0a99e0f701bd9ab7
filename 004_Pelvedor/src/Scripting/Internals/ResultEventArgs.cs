using System;

namespace Pelvedor.Scripting.Internals
{
	public class ResultEventArgs : EventArgs
	{
		public ResultEventArgs(object result)
		{
			// The result may be null.
			Result = result;
		}

		public object Result { get; set; }
	}
}
