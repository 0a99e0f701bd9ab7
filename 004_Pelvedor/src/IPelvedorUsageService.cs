namespace Pelvedor
{
	/// <summary>
	/// The client that reports usage (likes, logs, location) to the Pelvedor usage server.
	/// </summary>
	internal interface IPelvedorUsageService
	{
	}
}
