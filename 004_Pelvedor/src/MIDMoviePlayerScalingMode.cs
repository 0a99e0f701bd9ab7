namespace Pelvedor
{
	/// <summary>
	/// How a movie player scales its picture into its view.
	/// </summary>
	internal enum MIDMoviePlayerScalingMode
	{
		None,
		AspectFit,
		AspectFill,
		Fill,
	}
}
