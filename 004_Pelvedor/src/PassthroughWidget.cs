namespace Pelvedor
{
	/// <summary>
	/// The keys under which a screen hands what it passes on (the selected object and its page) to
	/// the item of the screen it opens.
	/// </summary>
	static class PassthroughWidget
	{
		internal const string PassedArgument = "PassedArgument";
		internal const string PageDataKey = "PageDataKey";
	}
}
