namespace Pelvedor
{
	/// <summary>
	/// A pulse of a fixed number of frames, advanced one frame per update.
	/// </summary>
	internal class PulseIndicator
	{
		const int Frames = 30;
		int frame;

		public void UpdateAnimation()
		{
			if (frame < Frames)
				frame++;
		}

		public bool onAnimationFinished()
		{
			return frame >= Frames;
		}
	}
}
