using System.Collections.Generic;

namespace Pelvedor
{
	/// <summary>
	/// The answer of the backend's video calls (the item's File, video?profile=): the videos, each
	/// with its Url.
	/// </summary>
	class ConfigurationResponse
	{
		public List<VimeoObject> Data { get; set; }
	}
}
