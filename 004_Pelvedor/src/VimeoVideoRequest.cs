using Newtonsoft.Json;

namespace Pelvedor
{
	class VimeoVideoRequest
	{
		[JsonProperty("files")]
		public VimeoVideoFiles Files { get; set; }
	}
}
