using System;

namespace Pelvedor
{
	/// <summary>
	/// Tells a request's handlers where the item was stored (a file url).
	/// </summary>
	internal class CacheResultEventArgs : EventArgs
	{
		internal string Result { get; private set; }

		internal CacheResultEventArgs(string result)
		{
			Result = result;
		}
	}
}
