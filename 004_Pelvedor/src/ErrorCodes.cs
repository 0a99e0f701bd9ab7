namespace Pelvedor
{
	/// <summary>
	/// Kinds of error a screen reports through AppDelegate.HandleErrorCode.
	/// </summary>
	enum ErrorCodes
	{
		MALFORMEDURL
	}
}
