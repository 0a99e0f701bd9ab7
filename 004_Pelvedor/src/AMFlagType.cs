namespace Pelvedor
{
	/// <summary>
	/// What the application is busy with while a state flag is set.
	/// </summary>
	internal enum AMFlagType
	{
		None,
		AMUpdate
	}
}
