// Stand-in of the iOS SDK: event arguments carrying an error.
using System;

namespace Foundation
{
	public class NSErrorEventArgs : EventArgs
	{
		public NSErrorEventArgs (NSError error) { Error = error; }
		public NSError Error { get; set; }
	}
}
