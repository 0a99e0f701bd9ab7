using System;

namespace Pelvedor
{
	/// <summary>
	/// The page a pager came to rest on.
	/// </summary>
	internal class PageEventArgs : EventArgs
	{
		public PageEventArgs (int page)
		{
			Page = page;
		}

		public int Page { get; private set; }
	}
}
