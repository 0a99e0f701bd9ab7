namespace Pelvedor.Services
{
	/// <summary>
	/// The server level the runtime talks to.
	/// </summary>
	internal enum PelvedorLevels
	{
		PRODUCTION,
		STAGE,
		DEV,
		LOCALHOST
	}
}
