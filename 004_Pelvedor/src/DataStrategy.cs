namespace Pelvedor
{
	/// <summary>
	/// Where a screen's changes are kept: on the device only, or at the backend too.
	/// </summary>
	internal enum DataStrategy
	{
		Local,
		Remote,
	}
}
