namespace Pelvedor
{
	/// <summary>
	/// What the navigation bar's background is: a colour, a gradient or an image.
	/// </summary>
	internal enum NavbarBackground
	{
		Color,
		Gradient,
		Image
	}
}
