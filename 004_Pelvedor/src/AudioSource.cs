namespace Pelvedor
{
	/// <summary>
	/// The player behind the audio service: what plays the current album.
	/// </summary>
	internal abstract class AudioSource
	{
		internal abstract bool IsPlaying { get; }

		internal abstract void Play();

		internal abstract void Pause();

		internal abstract void Stop();

		internal abstract void Next();

		internal abstract void Previous();
	}
}
