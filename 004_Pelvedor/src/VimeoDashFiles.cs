using System.Collections.Generic;
using Newtonsoft.Json;

namespace Pelvedor
{
	class VimeoDashFiles
	{
		/// <summary>
		/// The streams by quality, best last.
		/// </summary>
		[JsonProperty("streams")]
		public List<VimeoDashStream> Streams { get; set; }
	}
}
