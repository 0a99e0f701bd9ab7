using System.Collections.Generic;
using Newtonsoft.Json;

namespace Pelvedor
{
	class VimeoHlsFiles
	{
		[JsonProperty("default_cdn")]
		public string DefaultCdn { get; set; }

		[JsonProperty("cdns")]
		public Dictionary<string, VimeoStream> Cdns { get; set; }
	}
}
