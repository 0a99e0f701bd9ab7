namespace Pelvedor
{
	/// <summary>
	/// How much a logged message matters.
	/// </summary>
	enum ErrorSeverity
	{
		Verbose,
		Warning,
		Error,
	}
}
