using Newtonsoft.Json;

namespace Pelvedor
{
	/// <summary>
	/// A video's streams: HLS by CDN and DASH by quality.
	/// </summary>
	class VimeoVideoFiles
	{
		[JsonProperty("hls")]
		public VimeoHlsFiles Hls { get; set; }

		[JsonProperty("dash")]
		public VimeoDashFiles Dash { get; set; }
	}
}
