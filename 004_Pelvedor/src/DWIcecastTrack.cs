using UIKit;

namespace Pelvedor
{
	/// <summary>
	/// An Icecast radio stream: what plays on it comes with the stream's metadata.
	/// </summary>
	internal class DWIcecastTrack : DWTrack
	{
		internal string OverrideTitle { get; set; }

		internal string OverrideSubTitle { get; set; }

		internal UIImage Artwork { get; set; }

		/// <summary>
		/// The station's own artwork address.
		/// </summary>
		internal string ArtworkUrl { get; set; }
	}
}
