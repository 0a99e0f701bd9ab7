namespace Pelvedor
{
	/// <summary>
	/// An object that plays audio and can be registered with the audio service.
	/// </summary>
	internal interface IAudioSource
	{
		bool IsPlaying { get; }

		void Play();

		void Pause();

		void Stop();

		void Next();

		void Previous();

		void PlayOrPause();
	}
}
