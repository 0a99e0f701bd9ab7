namespace Pelvedor
{
	/// <summary>
	/// How an image view fits its image to its size.
	/// </summary>
	enum ResizeMethod
	{
		Fit,
		Fill
	}
}
