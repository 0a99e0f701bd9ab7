using Newtonsoft.Json;

namespace Pelvedor
{
	/// <summary>
	/// Where one stream of a video is played from.
	/// </summary>
	class VimeoStream
	{
		[JsonProperty("url")]
		public string Url { get; set; }
	}
}
