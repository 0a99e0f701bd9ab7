namespace Pelvedor
{
	/// <summary>
	/// How far the commands of a library are open to their callers.
	/// </summary>
	internal enum ExposureLevel
	{
		Public,
		SimpleStringReturns,
		FullUserAccess
	}
}
