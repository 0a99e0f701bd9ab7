using Newtonsoft.Json;

namespace Pelvedor
{
	/// <summary>
	/// One DASH stream of a video: its quality and where it is played from.
	/// </summary>
	class VimeoDashStream
	{
		[JsonProperty("quality")]
		public string Key { get; set; }

		[JsonProperty("stream")]
		public VimeoStream Value { get; set; }
	}
}
