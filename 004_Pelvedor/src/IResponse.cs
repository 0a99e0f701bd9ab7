using System;
using System.Collections.Generic;

namespace Pelvedor
{
	/// <summary>
	/// A cache request that keeps what the server answered: its headers, and whether the answer
	/// came from the cache.
	/// </summary>
	internal interface IResponse : ICacheRequest<string>
	{
		Dictionary<string, object> Headers { get; }

		/// <summary>
		/// Set when the copy in the cache was kept because it is newer than the answer.
		/// </summary>
		bool Cached { get; set; }

		/// <summary>
		/// Set for a 304 or 206 answer with a body, which later stages must always process.
		/// </summary>
		bool AlwaysDownProccess { get; set; }

		Type ContentSource { get; }
	}
}
