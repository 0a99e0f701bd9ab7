namespace Pelvedor.Scripting
{
	/// <summary>
	/// Why a script command's operation did not complete.
	/// </summary>
	public enum ErrorCode
	{
		None,
		ErrorSend,
		InternalFunctionNotFound,
		EventNotFound,
		SyntaxError
	}
}
