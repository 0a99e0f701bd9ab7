namespace Pelvedor
{
	/// <summary>
	/// How an action shows in an action menu: a command (bold) or an information line.
	/// </summary>
	internal enum ActionStyle
	{
		Default,
		Information
	}
}
