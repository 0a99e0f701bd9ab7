using System.Collections.Generic;

namespace Pelvedor
{
	/// <summary>
	/// A disk (release) a track is on: its keywords and its artwork.
	/// </summary>
	internal class DWDisk
	{
		internal List<string> Keywords { get; } = new List<string>();

		internal DWImageReference Image { get; set; }
	}
}
