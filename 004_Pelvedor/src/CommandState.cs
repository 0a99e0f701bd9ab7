namespace Pelvedor
{
	/// <summary>
	/// How far a command of the web command handler has got.
	/// </summary>
	internal enum CommandState
	{
		Parsed,
		Rejected,
		Executed,
		Failed
	}
}
