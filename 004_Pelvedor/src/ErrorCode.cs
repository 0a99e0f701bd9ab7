namespace Pelvedor
{
	/// <summary>
	/// How an action the user started (such as sending a mail) ended.
	/// </summary>
	enum ErrorCode
	{
		NONE,
		ACTION_NOT_AVAILABLE,
		/// <summary>
		/// A failure reported by Twitter.
		/// </summary>
		ErrorCodeTwitter
	}
}
