using Newtonsoft.Json;

namespace Pelvedor
{
	/// <summary>
	/// The answer of the backend's video call: the player's request with the video's streams.
	/// </summary>
	class VimeoVideoResponseContainer
	{
		[JsonProperty("request")]
		public VimeoVideoRequest Request { get; set; }
	}
}
