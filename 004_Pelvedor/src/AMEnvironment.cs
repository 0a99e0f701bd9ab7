namespace Pelvedor
{
	/// <summary>
	/// The backend environment a build talks to.
	/// </summary>
	internal enum AMEnvironment
	{
		Debug,
		Stage,
		Release
	}
}
