namespace Pelvedor
{
	/// <summary>
	/// A radio station played as an album of its stream; it has no next track.
	/// </summary>
	internal partial class DWRadioAlbum : DWAlbum
	{
		/// <summary>
		/// Starts the station's stream again after the stream failed.
		/// </summary>
		internal void RecoverRadio ()
		{
			if (!string.IsNullOrEmpty (StreamUrl))
				DWAudioPlayerService.Instance.Start (this, false);
		}
	}
}
