// Stand-in of the iOS SDK: the response of an HTTP load, with its status code.
using System;

namespace Foundation
{
	public class NSHttpUrlResponse : NSUrlResponse
	{
		public nint StatusCode { get; set; }
	}
}
