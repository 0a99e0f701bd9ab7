namespace Pelvedor
{
	/// <summary>
	/// Whether a slideshow moves on by itself.
	/// </summary>
	enum PlayMode
	{
		Stop,
		Play
	}
}
