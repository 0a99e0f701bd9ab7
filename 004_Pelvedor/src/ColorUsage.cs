namespace Pelvedor
{
	/// <summary>
	/// What a colour of the application's scenario is used for.
	/// </summary>
	internal enum ColorUsage
	{
		Link
	}
}
